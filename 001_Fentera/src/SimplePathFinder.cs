/*
 * Gathers the path nodes under a transform and builds paths between two of them. FindNodes must
 * run before FindPath, which clears every node's Parent link and then hands origin, target and
 * node array to SimplePath.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimplePathFinder : MonoBehaviour
{
    private SimplePathNode[] m_nodes;

    public void FindNodes(Transform a_transform)
    {
        List<SimplePathNode> nodes = new List<SimplePathNode>();
        FindNodes(a_transform, nodes);

        m_nodes = nodes.ToArray();
    }

    /// <summary>
    /// Depth-first search that stops descending at a node, so nodes nested under another node are
    /// not collected.
    /// </summary>
    private void FindNodes(Transform a_transform, List<SimplePathNode> a_nodes)
    {
        SimplePathNode pathNode = a_transform.GetComponent<SimplePathNode>();
        if (pathNode != null)
        {
            a_nodes.Add(pathNode);
        }
        else
        {
            foreach(Transform childTransform in a_transform)
            {
                FindNodes(childTransform, a_nodes);
            }
        }
    }

    public SimplePath FindPath(SimplePathNode a_origin, SimplePathNode a_target)
    {
        ResetNodes();

        return new SimplePath(a_origin, a_target, m_nodes);
    }

    private void ResetNodes()
    {
        foreach(SimplePathNode node in m_nodes)
        {
            node.Parent = null;
        }
    }
}
