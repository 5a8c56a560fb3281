using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// One editor cell: the ball type ("main") and sub type of a level position.
    /// </summary>
    public class LevelBuilderGridCell : MonoBehaviour
    {
        public int IndexX;
        public int IndexY;
        public int MainType;
        public int SubType;
        public Image Graphic;

        public void SetMainType(int type)
        {
            MainType = type;
            Graphic.sprite = LevelBuilderGrid.instance.TypeSprites[type];
        }

        public void SetSubType(int type)
        {
            SubType = type;
        }

        /// <summary>
        /// Gives the cell the ball type chosen in the editor.
        /// </summary>
        public void OnClick()
        {
            SetMainType(LevelBuilderHandler.instance.SelectedType);
        }
    }
}
