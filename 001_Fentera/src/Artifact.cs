using UnityEngine;

/// <summary>
/// The player's artifact: a piece of equipment that carries an ability and has its own HUD icon.
/// </summary>
public class Artifact : Equipment
{
	[System.Serializable]
	public class Data
	{
		public EquipmentCard Card;
		public ArtifactRef Prefab;
	}

	[SerializeField] private UITexture m_hudTexturePrefab;

	public UITexture HudTexturePrefab { get { return m_hudTexturePrefab; } }
}
