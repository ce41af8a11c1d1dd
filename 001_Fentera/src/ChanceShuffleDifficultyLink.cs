/*
 * Serializable link that resolves ChanceShuffleDifficulty assets through the AssetManager
 * instance's ChanceShuffleDifficulties collection.
 */
using System;

[Serializable]
public class ChanceShuffleDifficultyLink : AssetLink<ChanceShuffleDifficulty>
{
  public override Type Type
  {
    get { return typeof(ChanceShuffleDifficulty); }
  }

  public override IAssetQuery<ChanceShuffleDifficulty> AssetLibrary
  {
    get { return AssetManager.Instance.ChanceShuffleDifficulties; }
  }
}
