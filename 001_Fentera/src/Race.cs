using UnityEngine;

/// <summary>
/// A race that characters can be of, with the body model that the race's characters are dressed
/// on.
/// </summary>
public class Race : ScriptableObject, IModelOwner
{
    [SerializeField]
    private Model m_model;

    public Model Model
    {
        get { return m_model; }
    }
}
