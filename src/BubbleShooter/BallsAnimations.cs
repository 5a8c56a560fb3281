using System.Collections;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Animations of the player's balls: a new shooting ball grows in.
    /// </summary>
    public class BallsAnimations : MonoBehaviour
    {
        public static BallsAnimations instance;
        public float CreationDuration = .2f;

        void Awake()
        {
            instance = this;
        }

        public void AnimateShootinBallCreation()
        {
            if (GameHandler.ShowVisual())
                StartCoroutine(GrowBall(PlayerHandler.instance.ShootingBall.transform));
        }

        /// <summary>
        /// Grows the ball from nothing to the scale it has now.
        /// </summary>
        IEnumerator GrowBall(Transform ball)
        {
            Vector3 scale = ball.localScale;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1)
            {
                normalizeTime = Mathf.Clamp01((Time.time - startTime) / CreationDuration);
                ball.localScale = Vector3.Lerp(Vector3.zero, scale, normalizeTime);
                yield return null;
            }
        }
    }
}
