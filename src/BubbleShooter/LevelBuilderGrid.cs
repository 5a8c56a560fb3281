using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The editor's copy of a level's positions: x 0..9, y 1..50 counted down from the top, as
    /// GameGrid reads them. Odd rows have no cell at x 0, so their entry is null.
    /// </summary>
    public class LevelBuilderGrid : MonoBehaviour
    {
        public static LevelBuilderGrid instance;

        public LevelBuilderGridCell CellPrefab;
        public RectTransform CellsParent;
        /// <summary>
        /// The editor picture of each cell type, by type (0 is an empty cell).
        /// </summary>
        public Sprite[] TypeSprites;
        public List<LevelBuilderGridCell> AllCells = new List<LevelBuilderGridCell>();

        void Awake()
        {
            instance = this;
            float size = CellsParent.sizeDelta.x / GameGrid.MaxGameRowsX;
            for (int x = 0; x < GameGrid.MaxGameRowsX; x++)
            {
                for (int y = 1; y <= GameGrid.MaxGameRowsY; y++)
                {
                    if (y % 2 == 1 && x == 0)
                    {
                        AllCells.Add(null);
                        continue;
                    }
                    LevelBuilderGridCell cell = Instantiate(CellPrefab.gameObject).GetComponent<LevelBuilderGridCell>();
                    cell.transform.SetParent(CellsParent, false);
                    // Rows staggered as in the game: even rows half a cell right.
                    cell.transform.localPosition = new Vector3((x + (y % 2 == 0 ? .5f : 0)) * size, -y * size * .85f, 0);
                    cell.IndexX = x;
                    cell.IndexY = y;
                    cell.SetMainType(0);
                    AllCells.Add(cell);
                }
            }
        }
    }
}
