/*
 * One editable cell of the level builder grid. Clicking adds it to the shared selection in
 * LevelBuilderInput, and the builder sets its main and sub types, after which SetGraphics redraws
 * it from those two numbers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
	public class LevelBuilderCell : MonoBehaviour
	{
		public GameObject SelectedIndicator;

		public Image main;
		public Image front;

		public int IndexX;
		public int IndexY;

		public int MainType;
		public int SubType;

        private void Start()
        {
            SetGraphics();
        }

        /// <summary>
        /// A plain click replaces the selection; with Shift held, the cell is added to it. A cell
        /// that is already selected stays selected, so a click never deselects.
        /// </summary>
        public void OnClick()
		{	
			if(!LevelBuilderInput.instance.ShiftPressed)
			{
				foreach(LevelBuilderCell c in LevelBuilderInput.instance.SelectedCells)
				{
					c.SelectedIndicator.SetActive(false);
				}
				LevelBuilderInput.instance.SelectedCells.Clear();
			}
				
			if(!LevelBuilderInput.instance.SelectedCells.Contains(this))
			{
				LevelBuilderInput.instance.SelectedCells.Add(this);
				SelectedIndicator.SetActive(true);
				LevelBuilderInput.Clicked = true;
			}
		}

		public void SetIndexes(int x, int y) {
		    IndexX = x;
		    IndexY = y;
		}

        /// <summary>
        /// Re-applies the current SubType so that switching to None also clears it.
        /// </summary>
        public void SetMainType(int type) {
            MainType = type;
            SetSubType(SubType);
        }

        /// <summary>
        /// Empty cells (MainType None) always keep SubType 0.
        /// </summary>
        public void SetSubType(int type) {
            if (MainType == (int)PlayObject.PlayObjectType.None) {
                SubType = 0;
            }
            else {
                SubType = type;
            }
            SetGraphics();
        }

        public void SetGraphics() {

            // The front overlay shows only when SubType is nonzero.
            front.gameObject.SetActive(SubType != 0);

		    // The colour is reset first; only None and Normal tint the cell, and main types not
		    // listed here keep whatever sprite they had.
		    main.color = Color.white;

            if (MainType == (int)PlayObject.PlayObjectType.None) {
                main.color = new Color(0.5f, 0.5f, 0.5f,0.2f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }

            if (MainType == (int)PlayObject.PlayObjectType.Normal) {
                main.color = new Color(0.8f, 0.8f, 0.8f, 1f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }

            if (MainType == (int)PlayObject.PlayObjectType.Box) {
                main.sprite = ReferanceHandler.instance.Box;
            }

            if (MainType == (int)PlayObject.PlayObjectType.IceBlock)
            {
                main.sprite = ReferanceHandler.instance.IceBlock;
            }

            if (MainType == (int)PlayObject.PlayObjectType.Jelly) {
                main.sprite = ReferanceHandler.instance.JellyFrame;
            }

            if (MainType == (int)PlayObject.PlayObjectType.Ice) {
                main.sprite = ReferanceHandler.instance.Ice;
            }

            if (MainType == (int)PlayObject.PlayObjectType.Lock)
            {
                main.sprite = ReferanceHandler.instance.Lock;
            }

            if (MainType == (int)PlayObject.PlayObjectType.Cloud)
            {
                main.sprite = ReferanceHandler.instance.Cloud;
            }

            if (MainType == (int)PlayObject.PlayObjectType.MissionKey)
            {
                main.sprite = ReferanceHandler.instance.MissionKey[0];
            }

        }
    }
}
