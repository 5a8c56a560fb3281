using System.Collections;
using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// Brings the grid down towards the player as its lower balls go.
    /// </summary>
    public class GridMovement : MonoBehaviour
    {
        public static GridMovement instance;

        /// <summary>
        /// False while the grid moves or a shot is under way.
        /// </summary>
        public bool BallsReady;
        /// <summary>
        /// The lowest ball is brought down to this height above the shooting ball.
        /// </summary>
        public float LowestBallDistance = 6f;
        public float MoveDuration = .5f;

        void Awake()
        {
            instance = this;
        }

        public void CalculateMovementDown()
        {
            Ball lowest = GameGrid.instance.GetLowsetBall();
            // Sets the highest ball cache, which GameGrid.OnNewBall reads.
            GameGrid.instance.GetHighestBall();
            float shootingY = PlayerHandler.instance.ShootingBallPos.position.y;
            float amount = 0;
            if (lowest != null)
                amount = lowest.GridCell.GetWorldPosition().y - (shootingY + LowestBallDistance);
            if (amount <= 0)
            {
                BallsReady = true;
                return;
            }
            StartCoroutine(MoveDown(amount));
        }

        IEnumerator MoveDown(float amount)
        {
            BallsReady = false;
            Transform balls = GameGrid.instance.BallsParent;
            Vector3 source = balls.position;
            Vector3 target = source + Vector3.down * amount;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1 && GameHandler.ShowVisual())
            {
                normalizeTime = Mathf.Clamp01((Time.time - startTime) / MoveDuration);
                balls.position = Vector3.Lerp(source, target, normalizeTime);
                yield return null;
            }
            balls.position = target;
            BallsReady = true;
        }
    }
}
