// Stand-in for NodeCanvas's GraphSerializationData: what a graph's JSON holds.
using System;
using System.Collections.Generic;

namespace NodeCanvas.Framework.Internal
{
    [Serializable]
    public class GraphSerializationData
    {
        public List<Node> nodes = new List<Node>();
        public List<Connection> connections = new List<Connection>();
        public Node primeNode;
    }
}
