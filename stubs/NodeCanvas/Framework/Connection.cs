// Stand-in for NodeCanvas's Connection: a directed link between two nodes of a graph.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public class Connection
    {
        [SerializeField]
        private Node _sourceNode;
        [SerializeField]
        private Node _targetNode;
        [SerializeField]
        private bool _isActive = true;

        public Node sourceNode
        {
            get { return _sourceNode; }
            set { _sourceNode = value; }
        }

        public Node targetNode
        {
            get { return _targetNode; }
            set { _targetNode = value; }
        }

        public bool isActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public Status status { get; set; }
    }
}
