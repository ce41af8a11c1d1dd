using UnityEngine;

/// <summary>
/// One die of the dice game: a cube whose six faces, on its local up, down, left, right, forward
/// and back, carry m_sideValues (opposite faces add up to seven on a usual die). A locked die is
/// kept out of the next throw.
/// </summary>
public class Die : MonoBehaviour
{
    private static readonly Vector3[] k_sideAxes =
    {
        Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back
    };

    [SerializeField]
    private int[] m_sideValues = { 1, 6, 2, 5, 3, 4 };

    private bool m_markLocked;

    /// <summary>
    /// Kept out of the next throw: it goes on showing its face.
    /// </summary>
    public bool MarkLocked
    {
        get { return m_markLocked; }
        set { m_markLocked = value; }
    }

    /// <summary>
    /// The value of the face that points most nearly along a_worldDirection (e.g. Vector3.up for
    /// the face the die shows).
    /// </summary>
    public int GetSideValue(Vector3 a_worldDirection)
    {
        int bestSide = 0;
        float bestDot = float.MinValue;
        for (int side = 0; side < k_sideAxes.Length; side++)
        {
            float dot = Vector3.Dot(transform.rotation * k_sideAxes[side], a_worldDirection);
            if (dot > bestDot)
            {
                bestDot = dot;
                bestSide = side;
            }
        }

        return bestSide < m_sideValues.Length ? m_sideValues[bestSide] : 0;
    }
}
