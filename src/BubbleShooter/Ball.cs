using System.Collections;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// A ball of the grid or of the player. Balls come from ReferanceHandler's pool, so going away
    /// only deactivates the object.
    /// </summary>
    public class Ball : MonoBehaviour
    {
        /// <summary>
        /// The level's cell codes: 0 is no ball, the colours start at 1.
        /// </summary>
        public enum BallType { None, Red, Green, Blue, Yellow, Purple, Block, Spike }

        public BallType type;
        public BoostGui.BoostType boostType;
        public GridBallCell GridCell;
        public bool IsCreatedOnStart;
        public SpriteRenderer BallSprite;

        public void SetTypes(int type, int subType, bool isPlayerBall)
        {
            this.type = (BallType)type;
            boostType = BoostGui.BoostType.None;
            BallSprite.sprite = ReferanceHandler.instance.BallSprites[type - 1];
        }

        /// <summary>
        /// True while the ball still sits in its grid cell.
        /// </summary>
        public bool IsUseable()
        {
            return GridCell != null && GridCell.ContainedBall == this;
        }

        public void ForceDestroy()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Colour balls always go; Block and Spike only go to a boosted hitter.
        /// </summary>
        public void OnHit(Ball hitter, out bool destroyed)
        {
            destroyed = (type != BallType.Block && type != BallType.Spike) || hitter.boostType != BoostGui.BoostType.None;
            if (!destroyed)
                return;
            if (GameHandler.ShowVisual())
                StartCoroutine(Pop());
            else
                ForceDestroy();
        }

        public void OnFall()
        {
            if (GameHandler.ShowVisual())
                StartCoroutine(Fall());
            else
                ForceDestroy();
        }

        /// <summary>
        /// Shrinks to nothing over 0.15s, then goes back to the pool at its old scale.
        /// </summary>
        IEnumerator Pop()
        {
            Vector3 scale = transform.localScale;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1)
            {
                normalizeTime = Mathf.Clamp01((Time.time - startTime) / .15f);
                transform.localScale = Vector3.Lerp(scale, Vector3.zero, normalizeTime);
                yield return null;
            }
            transform.localScale = scale;
            ForceDestroy();
        }

        /// <summary>
        /// Drops with rising speed for 0.6s (about 3.6 units), then goes back to the pool.
        /// </summary>
        IEnumerator Fall()
        {
            Vector3 start = transform.position;
            float startTime = Time.time;
            float time = 0;
            while (time < .6f)
            {
                time = Time.time - startTime;
                transform.position = start + Vector3.down * (10f * time * time);
                yield return null;
            }
            ForceDestroy();
        }
    }
}
