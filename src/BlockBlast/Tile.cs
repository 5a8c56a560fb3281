using System.Collections.Generic;
using UnityEngine;

namespace BlockBlast
{
    /// <summary>
    /// One board cell: its piece and an optional jelly layer under it. A click asks GameHandler to
    /// play it.
    /// </summary>
    public class Tile : MonoBehaviour
    {
        public TileData tileData;

        public PlayObject MainObject;

        public GameObject Jelly;

        /// <summary>
        /// Places the tile under the board at its x/y, y up.
        /// </summary>
        public void Create(TileData data)
        {
            tileData = data;
            float size = Board.instance.GetTileSize();
            float middle = (Board.MaxBoardCells - 1) * .5f;
            transform.SetParent(Board.instance.BoardParent, false);
            ((RectTransform)transform).sizeDelta = new Vector2(size, size);
            transform.localPosition = new Vector3(data.X - middle, data.Y - middle, 0) * size;
            gameObject.SetActive(data.Exist);
        }

        public void Init()
        {
            SetPiece(IsExist() ? tileData.MainPlayObject : PlayObject.PlayObjectType.None, GameHandler.instance.GetRandomColor());
        }

        /// <summary>
        /// Draws the preset piece without a board, for the screenshot arrangements.
        /// </summary>
        public void SetGraphicsSS()
        {
            SetPiece(tileData.MainPlayObject, (PlayObject.PlayObjectColor)Random.Range(0, ReferanceHandler.instance.Colors.Length));
        }

        private void SetPiece(PlayObject.PlayObjectType type, PlayObject.PlayObjectColor color)
        {
            Jelly.SetActive(type == PlayObject.PlayObjectType.Jelly);
            MainObject.SetType(type == PlayObject.PlayObjectType.Jelly ? PlayObject.PlayObjectType.Normal : type, color);
        }

        public void OnClick()
        {
            GameHandler.instance.OnTileClicked(this);
        }

        public bool IsExist()
        {
            return tileData.Exist;
        }

        public int GetX()
        {
            return tileData.X;
        }

        public int GetY()
        {
            return tileData.Y;
        }

        /// <summary>
        /// The piece, or null when the tile does not exist or is empty.
        /// </summary>
        public PlayObject GetMainObject()
        {
            if (!IsExist() || MainObject.MainType == PlayObject.PlayObjectType.None)
            {
                return null;
            }
            return MainObject;
        }

        public bool IsUnderKey()
        {
            Tile above = Board.GetTile(GetX(), GetY() + 1, true);
            return above != null && above.MainObject.MainType == PlayObject.PlayObjectType.MissionKey;
        }

        public bool IsContainJelly()
        {
            return Jelly.activeSelf;
        }

        public bool IsNextToBox()
        {
            return IsNextTo(PlayObject.PlayObjectType.Box);
        }

        public bool IsNextToIce()
        {
            return IsNextTo(PlayObject.PlayObjectType.IceBlock);
        }

        private bool IsNextTo(PlayObject.PlayObjectType type)
        {
            foreach (Tile tile in GetSideTiles())
            {
                if (tile.MainObject.MainType == type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The existing tiles left, right, below and above.
        /// </summary>
        public List<Tile> GetSideTiles()
        {
            List<Tile> tiles = new List<Tile>();
            int[] offsets = { -1, 0, 1, 0, 0, -1, 0, 1 };
            for (int i = 0; i < offsets.Length; i += 2)
            {
                Tile tile = Board.GetTile(GetX() + offsets[i], GetY() + offsets[i + 1], true);
                if (tile != null)
                {
                    tiles.Add(tile);
                }
            }
            return tiles;
        }
    }
}
