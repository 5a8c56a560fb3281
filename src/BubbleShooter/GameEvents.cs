using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The rules after a shot lands: pops, falls, score, moves, win and lose.
    /// </summary>
    public class GameEvents : MonoBehaviour
    {
        public static GameEvents instance;

        public int Score;
        /// <summary>
        /// The level's three-star score ("s3") and moves ("mmax"); these values stand when the
        /// level has no file.
        /// </summary>
        public int MaxScore = 1000;
        public int MaxMoves = 30;
        public int StarsCount;
        public bool IsGameOver;
        public int ScorePerBall = 10;
        int movesUsed;

        void Awake()
        {
            instance = this;
        }

        public void OnLevelGeneratedBall(Ball ball)
        {
            AddColor(GameGrid.instance.ColorsCount, ball.type, 1);
        }

        /// <summary>
        /// Counts colour balls only; Block and Spike never count.
        /// </summary>
        void AddColor(Dictionary<int, int> counts, Ball.BallType type, int amount)
        {
            if (type == Ball.BallType.Block || type == Ball.BallType.Spike)
                return;
            int count;
            counts.TryGetValue((int)type, out count);
            counts[(int)type] = count + amount;
        }

        /// <summary>
        /// A plain ball takes its cell and pops its group of three or more; a Bomb takes its
        /// cell and hits the balls around it; a SuperBall hits every ball on its path.
        /// </summary>
        public void OnBallShot(Ball ball, ShootBallData data)
        {
            GridBallCell cell = data.TargetCell;
            List<GridBallCell> hits = data.HitCells;
            if (cell != null)
            {
                cell.ContainedBall = ball;
                cell.BallSearchNode.isActive = true;
                ball.GridCell = cell;
                ball.transform.SetParent(GameGrid.instance.BallsParent);
                ball.transform.position = cell.GetWorldPosition();
                if (ball.boostType == BoostGui.BoostType.None)
                {
                    AddColor(GameGrid.instance.ColorsCount, ball.type, 1);
                    hits = GetGroup(cell);
                    if (hits.Count < 3)
                        hits.Clear();
                }
                else
                {
                    hits = cell.Neighbors;
                }
            }

            int popped = 0;
            foreach (GridBallCell hit in hits)
            {
                if (hit == null || hit.ContainedBall == null)
                    continue;
                Ball.BallType type = hit.ContainedBall.type;
                bool addScore;
                hit.OnBallHit(ball, out addScore);
                if (!addScore)
                    continue;
                popped++;
                AddColor(GameGrid.instance.ColorsCount, type, -1);
            }
            if (ball.boostType != BoostGui.BoostType.None)
            {
                if (cell != null)
                    cell.ForceDestroy();
                else
                    ball.ForceDestroy();
                PlayerHandler.instance.OnBoostFired();
            }

            int fallen = DropLooseBalls();
            Score += (popped + fallen) * ScorePerBall;
            GameGui.instance.OnScoreChange(Score);
            if (popped > 0)
                GameGui.instance.OnBubblesGroupPopped(popped);
            movesUsed++;
            GameGui.instance.OnMovesChange(MaxMoves - movesUsed);
            GameGrid.instance.OnNewBall(ball);

            if (ColorsLeft() == 0)
            {
                IsGameOver = true;
                GameGui.instance.OnGameWin();
            }
            else if (movesUsed >= MaxMoves)
            {
                IsGameOver = true;
                GameGui.instance.OnGameLose();
            }
            else
            {
                PlayerHandler.instance.CreateShootingBall();
            }
        }

        /// <summary>
        /// The cell's ball and every ball of its colour joined to it through side neighbours.
        /// </summary>
        List<GridBallCell> GetGroup(GridBallCell start)
        {
            List<GridBallCell> group = new List<GridBallCell>() { start };
            for (int i = 0; i < group.Count; i++)
            {
                foreach (GridBallCell next in group[i].Neighbors)
                {
                    if (next != null && next.ContainedBall != null &&
                        next.ContainedBall.type == start.ContainedBall.type && !group.Contains(next))
                        group.Add(next);
                }
            }
            return group;
        }

        /// <summary>
        /// Drops every ball no longer joined to the top; returns how many fell.
        /// </summary>
        int DropLooseBalls()
        {
            HashSet<A_pathfinding.Node> joined = A_pathfinding.Grid.instance.GetConnectedToTop();
            int fallen = 0;
            foreach (List<GridBallCell> column in GameGrid.instance.BallCellsGrid)
            {
                foreach (GridBallCell cell in column)
                {
                    if (cell == null || cell.ContainedBall == null || joined.Contains(cell.BallSearchNode))
                        continue;
                    AddColor(GameGrid.instance.ColorsCount, cell.ContainedBall.type, -1);
                    cell.OnBallFall();
                    fallen++;
                }
            }
            return fallen;
        }

        int ColorsLeft()
        {
            int left = 0;
            foreach (int count in GameGrid.instance.ColorsCount.Values)
                left += count;
            return left;
        }
    }
}
