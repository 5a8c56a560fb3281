using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Starts the level and turns the mouse into aiming and shooting.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        public static int CurrentLevel = 1;
        public static JSONNode CurrentJsonObject;
        /// <summary>
        /// Set while a bot plays the level; visuals are then skipped.
        /// </summary>
        public static bool BotTest;

        /// <summary>
        /// World units per second of a fired ball.
        /// </summary>
        public float BallSpeed = 25f;
        /// <summary>
        /// Aims flatter than this (the upward part of the aim direction) are refused.
        /// </summary>
        public float MinAimUp = .1f;

        ShootBallData currentPath;

        public static bool ShowVisual()
        {
            return !BotTest;
        }

        /// <summary>
        /// Without a level file ("null") CurrentJsonObject stays null and GameGrid makes random
        /// rows with GameEvents' own moves and score.
        /// </summary>
        void Start()
        {
            string data = SaveAndReadFromFile.ReadFile(CurrentLevel, Application.dataPath + "/Resources/Json/");
            CurrentJsonObject = data == "null" ? null : JSON.Parse(data);
            if (CurrentJsonObject != null)
            {
                GameEvents.instance.MaxMoves = int.Parse(CurrentJsonObject["mmax"].Value);
                GameEvents.instance.MaxScore = int.Parse(CurrentJsonObject["s3"].Value);
            }
            GameGrid.instance.Create();
            PlayerHandler.instance.Create();
            GameGui.instance.Create();
            GridMovement.instance.CalculateMovementDown();
        }

        /// <summary>
        /// While the button is held the path follows the pointer; releasing fires along it.
        /// </summary>
        void Update()
        {
            if (!GridMovement.instance.BallsReady || PlayerHandler.instance.IsSwitchingBall ||
                GameEvents.instance.IsGameOver || PanelController.instance.CurrentlyIn)
                return;

            var mousePos = Input.mousePosition;
            mousePos.z = 10f;
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            mousePos.z = 0f;

            if (Input.GetMouseButton(0))
            {
                currentPath = GetPath(mousePos);
                PlayerHandler.instance.ShowBallPath(currentPath);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                PlayerHandler.instance.ShowBallPath(null);
                if (currentPath != null)
                    StartCoroutine(Shoot(currentPath));
                currentPath = null;
            }
        }

        /// <summary>
        /// Follows the aim from the shooting ball in steps of half a ball, bouncing off the side
        /// colliders, until it touches a ball (landing in the nearest free cell beside it) or
        /// reaches the top row. A SuperBall goes on through the balls to the top. Null when the
        /// aim is too flat or no cell is free.
        /// </summary>
        ShootBallData GetPath(Vector3 aim)
        {
            Vector3 point = PlayerHandler.instance.ShootingBallPos.position;
            Vector3 direction = (aim - point) / Vector3.Distance(aim, point);
            if (direction.y < MinAimUp)
                return null;

            GameGrid gameGrid = GameGrid.instance;
            List<List<GridBallCell>> cells = gameGrid.BallCellsGrid;
            float radius = gameGrid.BallRadius;
            float left = gameGrid.LeftCollider.position.x + radius * .5f;
            float right = gameGrid.RightCollider.position.x - radius * .5f;
            int topRow = cells[1].Count - 1;
            float rowZero = cells[1][0].GetWorldPosition().y;
            float rowHeight = cells[1][1].GetWorldPosition().y - rowZero;
            float topY = cells[1][topRow].GetWorldPosition().y;
            bool superBall = PlayerHandler.instance.ShootingBall.boostType == BoostGui.BoostType.SuperBall;

            ShootBallData data = new ShootBallData();
            for (int step = 0; step < 1000; step++)
            {
                point += direction * radius * .5f;
                if (point.x < left || point.x > right)
                {
                    point.x = (point.x < left ? left : right) * 2 - point.x;
                    direction.x = -direction.x;
                }

                GridBallCell touched = null;
                int row = (int)((point.y - rowZero) / rowHeight + .5f);
                for (int y = row - 1; y <= row + 1; y++)
                {
                    if (y < 0 || y > topRow)
                        continue;
                    for (int x = 0; x < cells.Count; x++)
                    {
                        GridBallCell cell = cells[x][y];
                        if (cell == null || cell.ContainedBall == null ||
                            Vector3.Distance(cell.GetWorldPosition(), point) > radius * .9f)
                            continue;
                        if (!superBall)
                            touched = cell;
                        else if (!data.HitCells.Contains(cell))
                            data.HitCells.Add(cell);
                    }
                }

                if (touched != null)
                {
                    data.TargetCell = GetNearestFree(touched.Neighbors, point);
                    return data.TargetCell != null ? data : null;
                }
                if (point.y >= topY)
                {
                    if (superBall)
                        return data;
                    data.TargetCell = GetNearestFree(cells.ConvertAll(column => column[topRow]), point);
                    return data.TargetCell != null ? data : null;
                }
                data.PathPoints.Add(point);
            }
            return null;
        }

        GridBallCell GetNearestFree(List<GridBallCell> candidates, Vector3 point)
        {
            GridBallCell nearest = null;
            foreach (GridBallCell cell in candidates)
            {
                if (cell == null || cell.ContainedBall != null)
                    continue;
                if (nearest == null || Vector3.Distance(cell.GetWorldPosition(), point) <
                    Vector3.Distance(nearest.GetWorldPosition(), point))
                    nearest = cell;
            }
            return nearest;
        }

        /// <summary>
        /// Flies the shooting ball along the path into its cell, then hands it to GameEvents.
        /// </summary>
        IEnumerator Shoot(ShootBallData data)
        {
            GridMovement.instance.BallsReady = false;
            Ball ball = PlayerHandler.instance.ShootingBall;
            List<Vector3> points = new List<Vector3>(data.PathPoints);
            if (data.TargetCell != null)
                points.Add(data.TargetCell.GetWorldPosition());
            float startTime = Time.time;
            for (int i = 0; i < points.Count && ShowVisual(); i++)
            {
                Vector3 source = ball.transform.position;
                float duration = Vector3.Distance(source, points[i]) / BallSpeed;
                float normalizeTime = 0;
                while (normalizeTime < 1)
                {
                    normalizeTime = Mathf.Clamp01((Time.time - startTime) / duration);
                    ball.transform.position = Vector3.Lerp(source, points[i], normalizeTime);
                    if (normalizeTime < 1)
                        yield return null;
                }
                startTime += duration;
            }
            GameEvents.instance.OnBallShot(ball, data);
        }
    }
}
