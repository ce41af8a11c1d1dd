using UnityEngine;

/// <summary>
/// One origin of one gender: the head the hero wears, and the eye and skin materials that go with
/// it.
/// </summary>
public class PlayerEthnicitySet : MonoBehaviour
{
    [SerializeField]
    private Model m_headModelPrefab;

    [SerializeField]
    private Material m_eyeMaterial;

    [SerializeField]
    private Material m_skinMaterial;

    public Model HeadModelPrefab
    {
        get { return m_headModelPrefab; }
    }

    public Material EyeMaterial
    {
        get { return m_eyeMaterial; }
    }

    public Material SkinMaterial
    {
        get { return m_skinMaterial; }
    }
}
