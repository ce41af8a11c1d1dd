/*
 * Destroys its own GameObject once no camera renders it.
 */
using UnityEngine;

public class BreakablePiece : MonoBehaviour
{
    private void OnBecameInvisible()
    {
        ObjectUtils.Destroy(gameObject);
    }
}
