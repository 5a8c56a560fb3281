/*
 * Builds the 9×9 board of Tile objects from per-cell TileData. It then spreads the level's
 * objective types across the lowest Normal tile of evenly spaced columns, and only after that
 * initializes every tile. The static GetTile gives bounds-checked lookup through the shared
 * instance. The query helpers return whole columns or rows, square neighbourhoods, or tiles
 * filtered by their main play object. BoardTiles is indexed [x][y], so it has one list per column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    public class Board : MonoBehaviour
    {
        /// <summary>
        /// Side length of the square board. BoardTiles holds MaxBoardCells × MaxBoardCells tiles,
        /// and both tile-size methods divide the parent width by this value.
        /// </summary>
        public const int MaxBoardCells = 9;

        /// <summary>
        /// Assigned in Awake, with no check, so the last Board to wake wins. The static GetTile
        /// depends on it.
        /// </summary>
        public static Board instance;

        public RectTransform BoardParent;
        public GameObject TilePrefab;

        public GameObject EmptyImage;

        public List<List<Tile>> BoardTiles = new List<List<Tile>>();

        /// <summary>
        /// Per-cell overrides, matched by X and Y in GetTileData. Any cell without an entry gets a
        /// default existing TileData.
        /// </summary>
        public List<TileData> TileDatas = new List<TileData>();

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            CreateBoard();
        }

        private void CreateBoard()
        {
            for (int x = 0; x < MaxBoardCells; x++)
            {
                BoardTiles.Add(new List<Tile>());

                for (int y = 0; y < MaxBoardCells; y++)
                {
                    TileData tileData = GetTileData(x, y);

                    Tile tile = Instantiate(TilePrefab).GetComponent<Tile>();
                    tile.Create(tileData);
                    BoardTiles[x].Add(tile);
                }
            }

            // Objective placement only changes tileData.MainPlayObject. It has to finish before
            // the Init loop below so that each tile is initialized with its final type.
            var childObjectivesKeys = LevelObjectives.instance.GetObjectivesKeys();
            if (childObjectivesKeys.Count > 0)
            {
                List<Tile> tilesIndiceAutoObjectives = new List<Tile>();
                //put objective types on the bottom-top rows of the game (each column will be seleced from the bottom tailes that exist to the top)
                for (int i = 0; i < MaxBoardCells; i++)
                {
                    Tile firstTile = null;
                    // Scans from the highest y down, so each column contributes the Normal tile
                    // with the largest y. A column with no Normal tile contributes nothing.
                    for (int j = MaxBoardCells - 1; j >= 0; j--)
                    {
                        if (BoardTiles[i][j].tileData.MainPlayObject == PlayObject.PlayObjectType.Normal)
                        {
                            firstTile = BoardTiles[i][j];
                            break;
                        }
                    }
                    if (firstTile != null)
                    {
                        tilesIndiceAutoObjectives.Add(firstTile);
                    }
                }

                if (tilesIndiceAutoObjectives.Count > 0)
                {
                    // Spacing example: with 9 candidate tiles and 2 keys, spacing is 4 and
                    // firstObjIndex is 4-1-2 = 1, so indices 1 and 5 are used. With 3 keys,
                    // spacing is 3 and the start is 1, giving indices 1, 4 and 7. With more keys
                    // than candidates, spacing is 0 and firstObjIndex is -1; the guard below then
                    // skips placement rather than looping with a zero step.
                    int spacing = tilesIndiceAutoObjectives.Count / childObjectivesKeys.Count;
                    int objectivesSet = 0;
                    int firstObjIndex = spacing - 1 - (int)(spacing * .5f);

                    if (tilesIndiceAutoObjectives.Count > firstObjIndex && firstObjIndex >= 0)
                    {
                        for (int i = firstObjIndex; i < tilesIndiceAutoObjectives.Count; i+=spacing)
                        {
                            // Each placed tile takes the next key's type.
                            var objectiveChild = childObjectivesKeys[objectivesSet];
                            tilesIndiceAutoObjectives[i].tileData.MainPlayObject = objectiveChild.MainType;

                            objectivesSet++;
                            // Stops once every key has been used, so leftover positions in the
                            // stride stay Normal.
                            if (objectivesSet >= childObjectivesKeys.Count)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Runs only after every tile exists and the objective types have been written.
            for (int x = 0; x < MaxBoardCells; x++)
            {
                for (int y = 0; y < MaxBoardCells; y++)
                {
                    BoardTiles[x][y].Init();
                }
            }
        }

        /// <summary>
        /// Trys to get the custom tile data for this pos, if none exist... create a default one
        /// </summary>
        private TileData GetTileData(int x, int y)
        {
            // Linear search where the first match wins. The default that follows has Exist set to
            // true and takes the other fields from their defaults.
            for (int i = 0; i < TileDatas.Count; i++)
            {
                if (TileDatas[i].X == x && TileDatas[i].Y == y)
                {
                    return TileDatas[i];
                }
            }

            TileData tileData = new TileData
            {
                X = x,
                Y = y,
                Exist = true
            };

            return tileData;
        }

        public float GetTileSize()
        {
            // Uses the parent's width in its own layout units, so a width of 900 gives 100.
            // GetWorldTileSize measures in world space instead, so it includes any scaling.
            return BoardParent.sizeDelta.x / MaxBoardCells;
        }

        public float GetWorldTileSize()
        {
            Vector3[] v = new Vector3[4];
            BoardParent.GetWorldCorners(v);
            // GetWorldCorners fills bottom-left at index 0 and top-right at index 2, so this
            // difference is the world width.
            return (v[2].x - v[0].x) / MaxBoardCells;
        }

        public static Tile GetTile(int x, int y, bool ignoreDisable = false)
        {
            // Out-of-range coordinates return null, which lets neighbour scans cross the board
            // edge safely.
            if (x < 0 || x >= MaxBoardCells || y < 0 || y >= MaxBoardCells)
            {
                return null;
            }

            // When ignoreDisable is true, a tile whose IsExist is false is also reported as null.
            // Callers that leave it false, such as GetAroundTiles, receive such tiles.
            if (ignoreDisable && !instance.BoardTiles[x][y].IsExist())
            {
                return null;
            }

            return instance.BoardTiles[x][y];
        }

        /// <summary>
        /// Returns every tile whose first index lies in x-offset through x+offset, skipping indices
        /// off the board. For example, x=0 with offset 1 yields indices 0 and 1, which is 18 tiles.
        /// </summary>
        public List<Tile> GetRowX(int x, int offset)
        {
            List<Tile> tilesRow = new List<Tile>();

            for (int i = -offset; i <= offset; i++)
            {
                if (BoardTiles.Count <= x + i)
                {
                    continue;
                }

                if (0 > x + i)
                {
                    continue;
                }

                for (int j = 0; j < BoardTiles[x + i].Count; j++)
                {
                    tilesRow.Add(BoardTiles[x + i][j]);
                }
            }

            return tilesRow;
        }

        /// <summary>
        /// Returns every tile whose second index lies in y-offset through y+offset, ordered by x
        /// and then y. The bounds come from the first column's length.
        /// </summary>
        public List<Tile> GetRowY(int y, int offset)
        {
            List<Tile> tilesRow = new List<Tile>();

            for (int i = 0; i < BoardTiles.Count; i++)
            {
                for (int j = -offset; j <= offset; j++)
                {
                    if (BoardTiles[0].Count <= y + j)
                    {
                        continue;
                    }

                    if (0 > y + j)
                    {
                        continue;
                    }

                    tilesRow.Add(BoardTiles[i][y + j]);
                }
            }

            return tilesRow;
        }

        /// <summary>
        /// Returns the (2·distance+1)² square around center, including center itself. It is built
        /// x-major, so with distance 1 a full square has center at index 4, while a corner tile
        /// gets only 4 tiles.
        /// </summary>
        public List<Tile> GetAroundTiles(Tile center, int distance)
        {
            List<Tile> aroundTiles = new List<Tile>();

            for (int i = -distance; i <= distance; i++)
            {
                for (int j = -distance; j <= distance; j++)
                {
                    var localX = center.GetX() + i;
                    var localY = center.GetY() + j;
                    var t = Board.GetTile(localX, localY);

                    if (t != null)
                    {
                        aroundTiles.Add(t);
                    }
                }
            }

            return aroundTiles;
        }

        public List<Tile> GetTilesOfColor(PlayObject.PlayObjectColor color)
        {
            List<Tile> tilesColored = new List<Tile>();

            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int y = 0; y < BoardTiles[x].Count; y++)
                {
                    PlayObject playObject = BoardTiles[x][y].GetMainObject();
                    // A tile with no main object is skipped. Only Normal objects count, and only
                    // those whose SubType equals color.
                    if (playObject == null)
                    {
                        continue;
                    }

                    if (playObject.MainType == PlayObject.PlayObjectType.Normal)
                    {
                        if (playObject.SubType == color)
                        {
                            tilesColored.Add(BoardTiles[x][y]);
                        }
                    }
                }
            }

            return tilesColored;
        }

        public List<Tile> GetTilesAllColors()
        {
            List<Tile> tilesColored = new List<Tile>();

            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int y = 0; y < BoardTiles[x].Count; y++)
                {
                    PlayObject playObject = BoardTiles[x][y].GetMainObject();
                    if (playObject == null)
                    {
                        continue;
                    }

                    if (playObject.MainType == PlayObject.PlayObjectType.Normal)
                    {
                        tilesColored.Add(BoardTiles[x][y]);
                    }
                }
            }

            return tilesColored;
        }

        public List<Tile> GetTilesAllBoosts()
        {
            List<Tile> tilesBoosts = new List<Tile>();

            for (int x = 0; x < BoardTiles.Count; x++)
            {
                for (int y = 0; y < BoardTiles[x].Count; y++)
                {
                    PlayObject playObject = BoardTiles[x][y].GetMainObject();
                    if (playObject == null)
                    {
                        continue;
                    }

                    // Selection here depends only on IsBoost, not on MainType.
                    if (playObject.IsBoost())
                    {
                        tilesBoosts.Add(BoardTiles[x][y]);
                    }
                }
            }

            return tilesBoosts;
        }
    }
}
