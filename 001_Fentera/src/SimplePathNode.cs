/*
 * A grid cell for SimplePath: its serialized grid position, plus a parent link, a step cost GCost
 * and a heuristic HScore that a search writes; FScore is their sum.
 */
using UnityEngine;

public class SimplePathNode : MonoBehaviour
{
    [SerializeField]
    Vector2 m_gridPosition;

    SimplePathNode m_parent;
    int m_gCost;
    int m_hScore;

    public Vector2 GridPosition { get { return m_gridPosition; } set { m_gridPosition = value; } }

    public SimplePathNode Parent { get { return m_parent; } set { m_parent = value; } }

    public int GCost { get { return m_gCost; } set { m_gCost = value; } }

    public int HScore { get { return m_hScore; } set { m_hScore = value; } }

    public int FScore { get { return m_gCost + m_hScore; } }
}
