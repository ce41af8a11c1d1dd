/*
 * While the object is enabled, puts the player's customised skin material into one material slot
 * of its renderer, and sets that slot to null when it is disabled.
 */
using UnityEngine;


public class PlayerSkinMaterial : MonoBehaviour
{
	[SerializeField]
	private int m_materialIndex;

	private void OnEnable()
	{
		Apply( Player.Instance.Customisation.EthnicitySet.SkinMaterial );
	}

	private void OnDisable()
	{
		Revert();
	}

	/// <summary>
	/// sharedMaterials hands back a copy of the array, so the edited array has to be assigned back.
	/// An index outside the array, or a missing Renderer, leaves everything untouched.
	/// </summary>
	public void Apply( Material a_material )
	{
		Renderer renderer = GetComponent<Renderer>();
		if( renderer )
		{
			Material[] materials = renderer.sharedMaterials;
			if( m_materialIndex >= 0 && m_materialIndex < renderer.sharedMaterials.Length )
			{
				materials[m_materialIndex] = a_material;
				renderer.sharedMaterials = materials;
			}
		}
	}

	public void Revert()
	{
		Renderer renderer = GetComponent<Renderer>();
		if( renderer )
		{
			Material[] materials = renderer.sharedMaterials;
			if( m_materialIndex >= 0 && m_materialIndex < materials.Length )
			{
				materials[m_materialIndex] = null;
				renderer.sharedMaterials = materials;
			}
		}
	}
}
