using System.Collections.Generic;
using UnityEngine;

namespace A_pathfinding
{
    /// <summary>
    /// One search point; active while its grid cell holds a ball.
    /// </summary>
    public class Node
    {
        public bool isActive;
        public Vector3 worldPosition;
        public List<Node> neighboers = new List<Node>();
    }
}
