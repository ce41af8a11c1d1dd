/*
 * Plain holder of a spawner card, team and two indices.
 */
using UnityEngine;

public class SpawnerInfo
{
  public SpawnerCard Card;
  public TeamType Team;
  public int Index;
  public int LocationIndex = -1;
}
