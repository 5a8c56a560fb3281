using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// One dot of the aiming path; dots further along the path are drawn smaller.
    /// </summary>
    public class BallPathScript : MonoBehaviour
    {
        public SpriteRenderer sprite;

        /// <summary>
        /// The first dot has full size, shrinking to half at the 40th dot and beyond.
        /// </summary>
        public void SetIndex(int index)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(1f, .5f, index / 40f);
        }
    }
}
