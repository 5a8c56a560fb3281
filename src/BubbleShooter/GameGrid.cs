/*
 * Builds and tracks the hex-offset bubble grid. Create sizes the play area from the canvas, fills
 * a 10-column by 150-row table of GridBallCell objects, and places balls only in the top 50 rows,
 * either randomly or from the level JSON. It then links each cell to its neighbours and mirrors
 * those links into the A_pathfinding nodes. GameGrid caches the lowest and highest balls;
 * OnNewBall updates that cache. GridBallCell keeps a ball, its pathfinding node and its neighbour
 * list, and deactivates the node whenever its ball is removed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class GameGrid : MonoBehaviour
    {
        public const int MaxGameRowsX = 10;
        public const int MaxGameRowsY = 50;
        public const int ExtraYRows = 100;

        public static GameGrid instance;

        public Transform BallsParent;
        public Transform TopBar;
        public Transform LeftCollider;
        public Transform RightCollider;
        public float BallRadius;
        public Vector2 WorldSize;

        /// <summary>
        /// Indexed [x][y]; y = 0 is the row closest to the shooter. Odd rows keep a null at x = 0,
        /// so code walking this table must skip nulls.
        /// </summary>
        public List<List<GridBallCell>> BallCellsGrid = new List<List<GridBallCell>>();
        Ball mLowestBall;
        Ball mHighestBall;

        public Dictionary<int, int> ColorsCount = new Dictionary<int, int>();
        public Dictionary<int, int> ColorsCountPermenent = new Dictionary<int, int>();

        /// <summary>
        /// With three colours, StartIndex is 1 and EndIndex is 4; Random.Range excludes its upper
        /// bound, so random types are 1, 2 or 3.
        /// </summary>
        int StartIndex;
        int EndIndex;



        void Awake()
        {
            instance = this;
        }
        public void Create()
        {
            int sizeX = MaxGameRowsX;
            int sizeY = MaxGameRowsY + ExtraYRows;
            CreateGrid(sizeX, sizeY);
        }
        /// <summary>
        /// SetGameSize must run first, because cell positions and the pathfinding grid spacing both
        /// depend on the BallRadius it computes.
        /// </summary>
        void CreateGrid(int sizeX, int sizeY)
        {
            int colorsCount = 3;

            StartIndex = 1;
            EndIndex = StartIndex + colorsCount;

            SetGameSize(sizeX, sizeY);

            A_pathfinding.Grid.instance.CreateGrid(sizeX, sizeY, BallRadius / 2, ExtraYRows);


            for (int x = 0; x < sizeX; x++)
            {
                BallCellsGrid.Add(new List<GridBallCell>());
                for (int y = 0; y < sizeY; y++)
                {
                    BallCellsGrid[x].Add(null);

                    // Even rows are shifted right by half a ball, so odd rows hold only nine
                    // cells, at x = 1..9.
                    if (y % 2 == 1 && x == 0)
                        continue;
                    GridBallCell cell = new GridBallCell();
                    cell.indexX = x;
                    cell.indexY = y;
                    cell.LocalPositionInParent = BallsParent.InverseTransformPoint(GetBallFirstPosition(x, y));
                    cell.BallSearchNode = A_pathfinding.Grid.instance.grid[x, y];
                    BallCellsGrid[x][y] = cell;

                    // Rows 0..99 get empty cells but never a starting ball, so balls can later
                    // attach below the level.
                    if (y < ExtraYRows)
                        continue;

                    int ballType = 0;
                    int ballSubType = 0;
                    if (GameHandler.CurrentJsonObject == null)
                    {
                        ballType = Random.Range(StartIndex, EndIndex);
                        // Without level data, only rows 145..149 (the top five) get random balls.
                        if (y < 45 + ExtraYRows)
                        {
                            ballType = 0;
                        }
                    }
                    else
                    {
                        // Flips the row to the level format: y = 100 gives yNew 50 and y = 149
                        // gives yNew 1. Each value is "type-subtype", and an empty value means no
                        // ball.
                        int yNew = MaxGameRowsY - (y - ExtraYRows);
                        string value = GameHandler.CurrentJsonObject["g"][x.ToString()][yNew.ToString()];
                        bool isValue = !string.IsNullOrEmpty(value);

                        ballType = isValue ? int.Parse(value.Split('-')[0]) : 0;
                        ballSubType = isValue ? int.Parse(value.Split('-')[1]) : 0;
                    }


                    if (ballType == 0)
                        continue;
                    GameObject BallObj = ReferanceHandler.Get(ReferanceHandler.instance.BallPrefab);
                    BallObj.transform.SetParent(BallsParent);

                    Ball ballCreated = BallObj.GetComponent<Ball>();
                    cell.ContainedBall = ballCreated;
                    ballCreated.GridCell = cell;
                    ballCreated.IsCreatedOnStart = true;
                    ballCreated.SetTypes(ballType, ballSubType, false);

                    BallObj.transform.position = cell.GetWorldPosition();

                    cell.BallSearchNode.isActive = true;
                    // Block and Spike balls are not reported to OnLevelGeneratedBall.
                    if (ballCreated.type != Ball.BallType.Block && ballCreated.type != Ball.BallType.Spike)
                        GameEvents.instance.OnLevelGeneratedBall(ballCreated);

                    SpriteRenderer spriteRednerer = BallObj.GetComponent<SpriteRenderer>();
                    float spriteSize = spriteRednerer.bounds.size.x;
                    // Scales the sprite so its width equals BallRadius, which is also the spacing
                    // between columns.
                    BallObj.transform.localScale = BallObj.transform.localScale *
                        (GameGrid.instance.BallRadius / spriteSize);

                    BallObj.SetActive(true);
                }
            }

            // Places the bar one row above the top row; parenting it to BallsParent makes it move
            // with the balls.
            TopBar.position = new Vector3(0, GetBallFirstPosition(sizeX, sizeY).y, 0);
            TopBar.SetParent(BallsParent);

            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (BallCellsGrid[x][y] == null)
                        continue;
                    BallCellsGrid[x][y].SetPositionInGrid(x, y);
                }
            }
            // Runs after every cell has passed through SetPositionInGrid, so each Neighbors list
            // is complete before it is copied into the pathfinding nodes.
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (BallCellsGrid[x][y] == null)
                        continue;
                    BallCellsGrid[x][y].SetSearchNode();
                }
            }

        }
        /// <summary>
        /// GetWorldCorners returns bottom-left at index 0 and top-right at index 2, so these two
        /// corners give the horizontal edges of the canvas.
        /// </summary>
        void SetGameSize(int sizeX, int sizeY)
        {
            Vector3[] corners = new Vector3[4];
            RectTransform canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
            canvasRect.GetWorldCorners(corners);


            float canvasScaleRatio = canvasRect.sizeDelta.x / canvasRect.sizeDelta.y;
            float BaseScale = 9f / 12f;
            // A canvas wider than 3:4 is narrowed. For example, 1600x1200 gives a ratio of 1.333
            // and a factor of 0.5625, so both corner x values are scaled toward world x = 0.
            if (canvasScaleRatio > BaseScale)
            {
                float ratio = BaseScale / canvasScaleRatio;
                corners[0].x *= ratio;
                corners[2].x *= ratio;
            }

            LeftCollider.position = new Vector3(corners[0].x,
                LeftCollider.position.y, LeftCollider.position.z);
            RightCollider.position = new Vector3(corners[2].x,
                RightCollider.position.y, RightCollider.position.z);

            // Splits the width into 10 columns. Rows are spaced 0.85 × BallRadius apart, which is
            // why WorldSize.y uses that factor.
            BallRadius = Mathf.Abs((corners[0].x - corners[2].x) / sizeX);
            WorldSize = new Vector2(BallRadius * sizeX, BallRadius * 0.85f * sizeY);

        }

        Vector3 GetBallFirstPosition(float x, float y)
        {
            // With BallRadius 1, cell (0,0) is at x = 0.5 - 5 = -4.5 and cell (1,1) at x = 1 - 5 =
            // -4. Row 0 sits 5 radii above the shooting ball.
            float posX = ((y % 2 == 0) ? BallRadius * 0.5f : 0) + BallRadius * x - WorldSize.x * 0.5f;
            float posY = PlayerHandler.instance.ShootingBallPos.position.y + GetDistanceShootingBall() +
                BallRadius * 0.85f * y;

            return new Vector3(posX, posY, 0);
        }
        float GetDistanceShootingBall()
        {
            return 5f * BallRadius;
        }

        /// <summary>
        /// Rescans only when the cache is null or IsUseable returns false. The scan goes from row 0
        /// upward and columns left to right, so it returns the first ball in the lowest row, or
        /// null for an empty grid.
        /// </summary>
        public Ball GetLowsetBall()
        {
            bool setNew = false;
            if (mLowestBall == null)
            {
                setNew = true;
            }
            else if (!mLowestBall.IsUseable())
            {
                setNew = true;
            }

            if (setNew)
            {
                for (int y = 0; y < BallCellsGrid[0].Count; y++)
                {
                    for (int x = 0; x < BallCellsGrid.Count; x++)
                    {
                        if (BallCellsGrid[x][y] == null)
                            continue;
                        if (BallCellsGrid[x][y].ContainedBall == null)
                            continue;
                        mLowestBall = BallCellsGrid[x][y].ContainedBall;
                        return mLowestBall;

                    }
                }
            }
            return mLowestBall;
        }

        /// <summary>
        /// Same as GetLowsetBall, but scans from the top row downward.
        /// </summary>
        public Ball GetHighestBall()
        {
            bool setNew = false;
            if (mHighestBall == null)
            {
                setNew = true;
            }
            else if (!mHighestBall.IsUseable())
            {
                setNew = true;
            }
            if (setNew)
            {


                for (int y = BallCellsGrid[0].Count - 1; y >= 0; y--)
                {
                    for (int x = 0; x < BallCellsGrid.Count; x++)
                    {
                        if (BallCellsGrid[x][y] == null)
                            continue;
                        if (BallCellsGrid[x][y].ContainedBall == null)
                            continue;
                        mHighestBall = BallCellsGrid[x][y].ContainedBall;
                        return mHighestBall;

                    }
                }
            }
            return mHighestBall;
        }

        public void OnNewBall(Ball ball)
        {
            bool isInvalid = ball == null;
            if (ball != null)
            {
                if (ball.GridCell == null)
                    isInvalid = true;
            }

            // A null ball or one without a cell clears both caches, so the next getter call
            // rescans.
            if (isInvalid)
            {
                mLowestBall = null;
                mHighestBall = null;
            }
            else
            {
                // The getters fill a null cache first; it stays null only when no ball is in the
                // grid, and then the new ball takes it.
                if (GetLowsetBall() == null || ball.GridCell.indexY < mLowestBall.GridCell.indexY)
                    mLowestBall = ball;
                if (GetHighestBall() == null || ball.GridCell.indexY > mHighestBall.GridCell.indexY)
                    mHighestBall = ball;
            }
            // Runs for every call, including an invalid ball.
            GridMovement.instance.CalculateMovementDown();
        }
    }
    public class GridBallCell
    {

        public A_pathfinding.Node BallSearchNode;
        public Vector3 LocalPositionInParent;


        public List<GridBallCell> Neighbors = new List<GridBallCell>();

        public int indexX;
        public int indexY;
        public Ball ContainedBall;

        public Vector3 GetWorldPosition()
        {
            return GameGrid.instance.BallsParent.TransformPoint(LocalPositionInParent);
        }
        /// <summary>
        /// Must run before SetSearchNode. It also gives the node the cell's current world position.
        /// </summary>
        public void SetPositionInGrid(int x, int y)
        {
            indexX = x;
            indexY = y;
            BallSearchNode = A_pathfinding.Grid.instance.grid[x, y];
            BallSearchNode.worldPosition = GetWorldPosition();

            // Only cells in the top row link to the pathfinding top node.
            if (y == GameGrid.instance.BallCellsGrid[0].Count - 1)
                BallSearchNode.neighboers.Add(A_pathfinding.Grid.instance.topNode);


            // Even rows are shifted right, so their diagonal neighbours are at x and x+1; odd rows
            // use x-1 and x. MinLeftIndex is 1 for even rows because the odd rows next to them
            // have no cell at x = 0.
            int LeftSideNeighIndex = y % 2 == 0 ? 0 : -1;
            int MinLeftIndex = y % 2 == 0 ? 1 : 0;

            // Horizontal neighbours are added even when null (for example, x = 0 on an odd row);
            // SetSearchNode skips those.
            if (x > 0)
                Neighbors.Add(GameGrid.instance.BallCellsGrid[x - 1][y]);
            if (x < GameGrid.instance.BallCellsGrid.Count - 1)
                Neighbors.Add(GameGrid.instance.BallCellsGrid[x + 1][y]);
            // Example: on even row y = 2 with x = 0, x = 0 fails MinLeftIndex, so only x = 1 in
            // rows 1 and 3 is linked diagonally.
            if ((x + LeftSideNeighIndex >= MinLeftIndex) && (x + LeftSideNeighIndex < GameGrid.instance.BallCellsGrid.Count) && (y + 1 < GameGrid.instance.BallCellsGrid[x].Count))
                Neighbors.Add(GameGrid.instance.BallCellsGrid[x + LeftSideNeighIndex][y + 1]);
            if ((x + LeftSideNeighIndex + 1 >= MinLeftIndex) && (x + LeftSideNeighIndex + 1 < GameGrid.instance.BallCellsGrid.Count) && (y + 1 < GameGrid.instance.BallCellsGrid[x].Count))
                Neighbors.Add(GameGrid.instance.BallCellsGrid[x + LeftSideNeighIndex + 1][y + 1]);
            if ((x + LeftSideNeighIndex >= MinLeftIndex) && (x + LeftSideNeighIndex < GameGrid.instance.BallCellsGrid.Count) && (y - 1 >= 0))
                Neighbors.Add(GameGrid.instance.BallCellsGrid[x + LeftSideNeighIndex][y - 1]);
            if ((x + LeftSideNeighIndex + 1 >= MinLeftIndex) && (x + LeftSideNeighIndex + 1 < GameGrid.instance.BallCellsGrid.Count) && (y - 1 >= 0))
                Neighbors.Add(GameGrid.instance.BallCellsGrid[x + LeftSideNeighIndex + 1][y - 1]);
        }

        public void SetSearchNode()
        {
            for (int i = 0; i < Neighbors.Count; i++)
            {
                if (Neighbors[i] == null)
                    continue;
                BallSearchNode.neighboers.Add(Neighbors[i].BallSearchNode);
            }
        }


        /// <summary>
        /// All three removal methods expect ContainedBall to be set. Each one deactivates the node
        /// so pathfinding treats the cell as empty.
        /// </summary>
        public void ForceDestroy()
        {
            ContainedBall.ForceDestroy();
            BallSearchNode.isActive = false;
            ContainedBall = null;
        }
        public void OnBallHit(Ball ballHitter, out bool addScore)
        {
            bool destroyed;
            ContainedBall.OnHit(ballHitter, out destroyed);
            // A hit that does not destroy the ball leaves the cell and node unchanged and awards
            // no score.
            if (destroyed)
            {
                BallSearchNode.isActive = false;
                ContainedBall = null;
            }
            addScore = destroyed;
        }
        public void OnBallFall()
        {
            ContainedBall.OnFall();
            BallSearchNode.isActive = false;
            ContainedBall = null;
        }
    }
}
