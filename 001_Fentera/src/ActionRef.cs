/// <summary>
/// Declares an empty Unity component with no fields or behaviour of its own.
/// </summary>
public class ActionRef : UnityEngine.MonoBehaviour
{
}
