/*
 * Searches a grid of SimplePathNode components for a route, doing all its work in the constructor.
 * From the origin it repeatedly steps to the unvisited four-way neighbour with the lowest FScore,
 * writing parent links and costs onto the shared node objects. It stops on reaching the target, or
 * sets Successful to false when a node has no usable neighbour. The path is then read back by
 * following parents from the target.
 */
using System.Collections.Generic;
using System.Linq;
using Fentera;
using UnityEngine;

[System.Serializable]
public class SimplePath
{
    List<SimplePathNode> m_openList = new List<SimplePathNode>();
    List<SimplePathNode> m_closedList = new List<SimplePathNode>();
    SimplePathNode[] m_grid;
    SimplePathNode m_target;
    /// <summary>
    /// Cost of one step between adjacent nodes, added to the parent's GCost.
    /// </summary>
    int m_gCost = 1;
    bool m_successful;
    List<SimplePathNode> m_path = new List<SimplePathNode>();

    public SimplePath(SimplePathNode a_origin, SimplePathNode a_target, SimplePathNode[] a_grid)
    {
        m_grid = a_grid;
        m_target = a_target;
        m_successful = true;

        // Runs the recursive search, which returns once the target is closed or a dead end is hit.
        AddToClosedList(a_origin);

        // The target goes in first and TracePath appends its ancestors, so the list runs from
        // target back toward the origin. For a target two steps away, [target, middle, origin]
        // gives Distance 2.
        m_path.Add(m_target);
        TracePath(m_target);
    }

    public int Distance { get { return m_path.Count - 1; } }

    public SimplePathNode Target { get { return m_target; } }

    public bool Successful { get { return m_successful; } set { m_successful = value; } }

    void AddToClosedList(SimplePathNode a_node)
    {
        m_closedList.Add(a_node);

        // Closing the target ends the recursion.
        if (a_node != m_target)
        {
            List<SimplePathNode> neighbours = new List<SimplePathNode>();
            // Checks the cells below, above, left and right; GetNode yields null for cells not in
            // the grid.
            neighbours.Add(GetNode(new Vector2(a_node.GridPosition.x, a_node.GridPosition.y - 1)));
            neighbours.Add(GetNode(new Vector2(a_node.GridPosition.x, a_node.GridPosition.y + 1)));
            neighbours.Add(GetNode(new Vector2(a_node.GridPosition.x - 1, a_node.GridPosition.y)));
            neighbours.Add(GetNode(new Vector2(a_node.GridPosition.x + 1, a_node.GridPosition.y)));

            // Runs backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = neighbours.Count - 1; i >= 0; i--)
            {
                SimplePathNode node = neighbours[i];
                if (node == null || m_closedList.Contains(node))
                {
                    neighbours.RemoveAt(i);
                }
                else
                {
                    ExamineAdjacentNode(node, a_node);
                }
            }

            SimplePathNode bestNode = null;

            foreach (SimplePathNode neighbour in neighbours)
            {
                // Because of "<=", a later neighbour wins a tie, so right beats left, left beats
                // up and up beats down. Only the current node's neighbours compete, not the whole
                // open list.
                if (bestNode == null || neighbour.FScore <= bestNode.FScore)
                {
                    bestNode = neighbour;
                }
            }

            if (bestNode != null)
            {
                // The chosen node leaves the open list as it becomes closed.
                m_openList.Remove(bestNode);
                AddToClosedList(bestNode);
            }
            else
            {
                // Every neighbour is closed or off the grid, so the search stops here without
                // trying other open nodes.
                m_successful = false;
            }
        }
    }

    void ExamineAdjacentNode(SimplePathNode a_node, SimplePathNode a_parent)
    {
        if (m_openList.Contains(a_node) == false)
        {
            AddToOpenList(a_node, a_parent);
        }
        else
        {
            // For a node already open, the parent switches only when this route is cheaper, e.g. a
            // node with GCost 5 reached from a parent with GCost 2 drops to 3.
            int gCost = a_parent.GCost + m_gCost;
            if (gCost < a_node.GCost)
            {
                SetParent(a_node, a_parent);
            }
        }
    }

    void AddToOpenList(SimplePathNode a_node, SimplePathNode a_parent)
    {
        SetParent(a_node, a_parent);
        m_openList.Add(a_node);
    }

    void SetParent(SimplePathNode a_node, SimplePathNode a_parent)
    {
        a_node.Parent = a_parent;
        a_node.GCost = a_parent.GCost + m_gCost;
        // The squared straight-line distance, rounded up; being 3 across and 4 up from the target
        // gives 25, not 5.
        a_node.HScore = Mathf.CeilToInt((m_target.GridPosition - a_node.GridPosition).sqrMagnitude);
    }

    SimplePathNode GetNode(Vector2 a_gridPosition)
    {
        // Linear scan using Vector2 equality; returns null when no node sits at that position.
        return m_grid.FirstOrDefault(n => n.GridPosition == a_gridPosition);
    }

    /// <summary>
    /// Repopulates path from target up to parents. 
    /// </summary>
    /// <param name="a_node"> parent node </param>
    void TracePath(SimplePathNode a_node)
    {
        // Recursion depth equals the number of parent links, and it stops at the first node with
        // no Parent.
        if (a_node.Parent != null)
        {
            m_path.Add(a_node.Parent);
            TracePath(a_node.Parent);
        }
    }
}
