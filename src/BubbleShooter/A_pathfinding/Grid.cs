using System.Collections.Generic;
using UnityEngine;

namespace A_pathfinding
{
    /// <summary>
    /// Search nodes of the ball grid, one per cell, plus the shared top node that the top-row
    /// nodes link to.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        public static Grid instance;

        public Node[,] grid;
        public Node topNode;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Makes the unlinked nodes; the owner of the cells sets positions and links.
        /// </summary>
        public void CreateGrid(int sizeX, int sizeY, float nodeRadius, int extraRows)
        {
            grid = new Node[sizeX, sizeY];
            topNode = new Node();
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    grid[x, y] = new Node();
                }
            }
        }

        /// <summary>
        /// Every active node joined to topNode through active nodes. Cell nodes link both ways;
        /// only the top node has no links out, so the search starts from the nodes that link to it.
        /// </summary>
        public HashSet<Node> GetConnectedToTop()
        {
            HashSet<Node> found = new HashSet<Node>();
            Queue<Node> open = new Queue<Node>();
            foreach (Node node in grid)
            {
                if (node.isActive && node.neighboers.Contains(topNode) && found.Add(node))
                    open.Enqueue(node);
            }
            while (open.Count > 0)
            {
                foreach (Node next in open.Dequeue().neighboers)
                {
                    if (next.isActive && found.Add(next))
                        open.Enqueue(next);
                }
            }
            return found;
        }
    }
}
