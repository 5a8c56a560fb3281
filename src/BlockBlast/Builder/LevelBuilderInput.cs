/*
 * Handles mouse input in the level builder: a drag draws a selection rectangle, and cells inside
 * it are selected. Update converts the mouse to a world point at z=0. A press anchors one corner,
 * and each movement redraws four UI line images as the rectangle's sides. Release hides the lines
 * and, two frames later, selects every cell strictly inside the rectangle. Holding Shift adds to
 * the selection instead of replacing it. SelectCell toggles a single cell and sets Clicked, which
 * makes the next Update skip mouse handling.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlast.Builder
{
    public class LevelBuilderInput : MonoBehaviour
    {

        public static LevelBuilderInput instance;

        public Image[] lines;

        private Vector3 mouseDown;
        private Vector3 lastMousePosition;
        private Vector3 topRight;
        private Vector3 bottomLeft;

        public RectTransform canvas;
        public bool ShiftPressed;

        public List<LevelBuilderCell> SelectedCells = new List<LevelBuilderCell>();

        /// <summary>
        /// Static, set by SelectCell. The first Update that sees it clears it and returns before
        /// handling the mouse or counting down the selection delay.
        /// </summary>
        public static bool Clicked;

        /// <summary>
        /// Frames left before a released drag is applied. Zero means nothing is pending.
        /// </summary>
        private int countFramesDelay;

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            if (Clicked)
            {
                Clicked = false;
                return;
            }

            var mousePos = Input.mousePosition;
            // A z of 10 is the depth passed to ScreenToWorldPoint. The result is then flattened to
            // z=0 so rectangle tests compare in one plane.
            mousePos.z = 10f;
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            mousePos.z = 0f;


            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePos);
            }
            else if (Input.GetMouseButton(0))
            {
                // Redraws only when the pointer has actually moved.
                if (lastMousePosition != mousePos)
                {
                    OnMouseMoved(mousePos);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePos);
            }

            ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

            if (countFramesDelay > 0)
            {
                // Release sets 2 and the same Update lowers it to 1, so selection applies on the
                // next Update that is not skipped. A frame skipped by Clicked delays it by one
                // more frame.
                countFramesDelay--;

                if (countFramesDelay == 0)
                {
                    SetSelectedCells();
                }
            }
        }

        void OnMouseDown(Vector3 mousePosition)
        {
            mouseDown = mousePosition;
            // The press also draws the rectangle, so both corners start at the press point. A
            // click with no drag therefore selects nothing, and without Shift it clears the
            // selection.
            OnMouseMoved(mousePosition);
        }

        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            ShowLine();
        }

        void OnMouseUp(Vector3 mousePosition)
        {
            foreach (var line in lines)
            {
                line.gameObject.SetActive(false);
            }

            countFramesDelay = 2;
        }

        private void ShowLine()
        {
            // Sorts the two points into max and min corners. For example, a press at (0,0) and a
            // pointer at (2,-1) give topRight (2,0) and bottomLeft (0,-1).
            topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
            topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;
            bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
            bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;

            // Both corners are converted into canvas local space, where the line images are
            // placed.
            var topRightLocalPos = canvas.InverseTransformPoint(topRight);
            var bottomLeftLocalPos = canvas.InverseTransformPoint(bottomLeft);

            topRightLocalPos.z = 0;
            bottomLeftLocalPos.z = 0;

            var diff = topRightLocalPos - bottomLeftLocalPos;

            foreach (var item in lines)
            {
                item.gameObject.SetActive(true);
            }
            // Each side is centered on the midpoint of its edge and drawn 5 units thick across it.
            var lineWidth = 5f;
            //Top line
            lines[0].transform.localPosition = topRightLocalPos - new Vector3(diff.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(diff.x, lineWidth);
            //Right line
            lines[1].transform.localPosition = topRightLocalPos - new Vector3(0, diff.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(lineWidth, diff.y);
            //Bottom line
            lines[2].transform.localPosition = bottomLeftLocalPos + new Vector3(diff.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(diff.x, lineWidth);
            //Left line
            lines[3].transform.localPosition = bottomLeftLocalPos + new Vector3(0, diff.y / 2, 0);
            lines[3].rectTransform.sizeDelta = new Vector2(lineWidth, diff.y);
        }

        private void SetSelectedCells()
        {
            // Without Shift, the previous selection and its indicators are cleared before the
            // rectangle is applied.
            if (!ShiftPressed)
            {
                for (int i = 0; i < SelectedCells.Count; i++)
                {
                    SelectedCells[i].SelectedIndicator.SetActive(false);
                }

                SelectedCells.Clear();
            }

            for (int i = 0; i < LevelBuilderHandler.instance.AllCells.Count; i++)
            {
                var c = LevelBuilderHandler.instance.AllCells[i];
                if (c == null)
                {
                    continue;
                }

                // The comparisons are strict, so a cell lying exactly on an edge is not selected.
                if (c.transform.position.x < topRight.x)
                {
                    if (c.transform.position.x > bottomLeft.x)
                    {
                        if (c.transform.position.y < topRight.y)
                        {
                            if (c.transform.position.y > bottomLeft.y)
                            {
                                // Contains prevents duplicates. With Shift held, cells already
                                // selected stay selected rather than toggling.
                                if (!SelectedCells.Contains(c))
                                {
                                    SelectedCells.Add(c);
                                    c.SelectedIndicator.SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SelectCell(LevelBuilderCell selectedCell)
        {
            Clicked = true;

            // Without Shift the list is emptied first, so the clicked cell always ends up as the
            // only selected cell.
            if (!ShiftPressed)
            {
                for (int i = 0; i < SelectedCells.Count; i++)
                {
                    SelectedCells[i].SelectedIndicator.SetActive(false);
                }

                SelectedCells.Clear();
            }

            // With Shift held, clicking a selected cell removes it.
            if (!SelectedCells.Contains(selectedCell))
            {
                SelectedCells.Add(selectedCell);
                selectedCell.SelectedIndicator.SetActive(true);
            }
            else
            {
                SelectedCells.Remove(selectedCell);
                selectedCell.SelectedIndicator.SetActive(false);
            }
        }
    }
}
