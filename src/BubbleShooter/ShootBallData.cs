using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// One aimed shot: the dots of its path, the free cell it lands in (none for a SuperBall,
    /// which leaves through the top) and the cells a SuperBall passes through.
    /// </summary>
    public class ShootBallData
    {
        public List<Vector3> PathPoints = new List<Vector3>();
        public GridBallCell TargetCell;
        public List<GridBallCell> HitCells = new List<GridBallCell>();
    }
}
