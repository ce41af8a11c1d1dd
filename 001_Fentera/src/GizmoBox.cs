using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Holds settings for a box gizmo that is also shown in edit mode.
/// </summary>
[ExecuteInEditMode]
public class GizmoBox : MonoBehaviour
{
  public Color color;
  public bool useLocalCollider;
  public Transform prefabWithBoxCollider;
  public bool resizeLocalCollider;
  /// <summary>
  /// Alpha values range from 0 to 1; selected boxes are drawn more opaque.
  /// </summary>
  public float defaultAlpha = 0.2f;
  public float selectedAlpha = 0.4f;
  public bool showFacing = true;
  public float facingLineSize = 1f;
  public Vector3 scaleBy = Vector3.one;
}
