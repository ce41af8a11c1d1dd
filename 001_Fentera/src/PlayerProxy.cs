using UnityEngine;

/// <summary>
/// Stands in for the player where no player plays, e.g. while the graphics statistics of a scene
/// are gathered: it shows the player's model at its place, so that the cost of drawing the player
/// is counted wherever it is moved.
/// </summary>
public class PlayerProxy : MonoBehaviour
{
    [SerializeField]
    private Model m_modelPrefab;

    private void Awake()
    {
        // A proxy built with its model keeps it
        if (GetComponentInChildren<Model>() == null)
        {
            Model.Create(m_modelPrefab, transform);
        }
    }
}
