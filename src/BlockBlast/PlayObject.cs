using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    /// <summary>
    /// The piece on a tile. Changes and destroys play an Animator state and finish on the
    /// AnimationListener events, holding one count in their CounterByReferance until then.
    /// </summary>
    public class PlayObject : MonoBehaviour
    {
        /// <summary>
        /// Values are the editor's cell codes; None is an empty tile, Jelly only a layer under a
        /// Normal piece.
        /// </summary>
        public enum PlayObjectType
        {
            None = 0,
            Normal = 1,
            Horizontal = 2,
            Vertical = 3,
            Box = 7,
            IceBlock = 8,
            Jelly = 9,
            Ice = 10,
            Lock = 11,
            Cloud = 12,
            MissionKey = 13
        }

        public enum PlayObjectColor
        {
            Red,
            Blue,
            Green,
            Yellow,
            Purple,
            Orange
        }

        public PlayObjectType MainType;
        public PlayObjectColor SubType;

        public Image image;
        public Animator animator;
        public AnimationListener listener;

        private CounterByReferance counter;

        private void Awake()
        {
            listener.OnDestroyAnimFinish += OnDestroyAnimFinish;
            listener.OnChangeAnimFinish += OnChangeAnimFinish;
        }

        public bool IsBoost()
        {
            return MainType == PlayObjectType.Horizontal || MainType == PlayObjectType.Vertical;
        }

        /// <summary>
        /// Box, IceBlock, Ice, Lock and Cloud: they go in one hit and never fall.
        /// </summary>
        public bool IsObstacle()
        {
            return MainType >= PlayObjectType.Box && MainType <= PlayObjectType.Cloud && MainType != PlayObjectType.Jelly;
        }

        /// <summary>
        /// Sets the piece at once, without animation.
        /// </summary>
        public void SetType(PlayObjectType type, PlayObjectColor color)
        {
            MainType = type;
            SubType = color;
            transform.localPosition = Vector3.zero;
            SetGraphics();
        }

        public void SetGraphics()
        {
            var r = ReferanceHandler.instance;
            image.enabled = MainType != PlayObjectType.None;
            switch (MainType)
            {
                case PlayObjectType.Normal: image.sprite = r.Colors[(int)SubType]; break;
                case PlayObjectType.Horizontal: image.sprite = r.Horizontal; break;
                case PlayObjectType.Vertical: image.sprite = r.Vertical; break;
                case PlayObjectType.Box: image.sprite = r.Box; break;
                case PlayObjectType.IceBlock: image.sprite = r.IceBlock; break;
                case PlayObjectType.Ice: image.sprite = r.Ice; break;
                case PlayObjectType.Lock: image.sprite = r.Lock; break;
                case PlayObjectType.Cloud: image.sprite = r.Cloud; break;
                case PlayObjectType.MissionKey: image.sprite = r.MissionKey[0]; break;
            }
        }

        /// <summary>
        /// The new type counts at once; the look changes when the change animation ends.
        /// </summary>
        public void ChangeType(PlayObjectType type, CounterByReferance counter, int distance = 0, PlayObjectColor color = default)
        {
            MainType = type;
            SubType = color;
            StartCoroutine(PlayAnim("change", counter, distance));
        }

        /// <summary>
        /// Empties the tile when the destroy animation ends.
        /// </summary>
        public void DestroyPlayObject(CounterByReferance counter, int distance = 0)
        {
            StartCoroutine(PlayAnim("destroy", counter, distance));
        }

        private IEnumerator PlayAnim(string state, CounterByReferance counter, int distance)
        {
            // A new animation cuts the running one, so its count is given back first.
            FinishAnim();
            this.counter = counter;
            counter.Count++;
            if (distance > 0)
            {
                yield return new WaitForSeconds(distance * GameHandler.instance.DistanceDelay);
            }
            animator.Play(state);
        }

        private void FinishAnim()
        {
            if (counter != null)
            {
                counter.Count--;
                counter = null;
            }
        }

        private void OnDestroyAnimFinish()
        {
            MainType = PlayObjectType.None;
            SetGraphics();
            FinishAnim();
        }

        private void OnChangeAnimFinish()
        {
            SetGraphics();
            FinishAnim();
        }

        /// <summary>
        /// Slides the piece down from cells tiles above its tile, MoveDownSpeed seconds a tile.
        /// </summary>
        public IEnumerator MoveDown(int cells, CounterByReferance counter)
        {
            counter.Count++;
            float time = cells * GameHandler.instance.MoveDownSpeed;
            float startTime = Time.time;
            Vector3 from = Vector3.up * cells * Board.instance.GetTileSize();
            while (Time.time - startTime < time)
            {
                transform.localPosition = Vector3.Lerp(from, Vector3.zero, (Time.time - startTime) / time);
                yield return null;
            }
            transform.localPosition = Vector3.zero;
            counter.Count--;
        }
    }
}
