using UnityEngine;

/// <summary>
/// A part of a model that sets itself up when the model is initialised, knowing the model and its
/// owner (variations, sigils).
/// </summary>
public abstract class ModelAttachment : MonoBehaviour
{
    public abstract void Init(Model a_model, IModelOwner a_owner);
}
