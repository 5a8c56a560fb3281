using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// One dot of the aiming path; dots further along the path are drawn smaller.
    /// </summary>
    public class BallPathScript : MonoBehaviour
    {
        public SpriteRenderer sprite;
        public float Size = 1f;

        /// <summary>
        /// The first dot has full size, shrinking to half at the 40th dot and beyond.
        /// </summary>
        public void SetIndex(int index)
        {
            transform.localScale = Vector3.one * Size * Mathf.Lerp(1f, .5f, index / 40f);
        }
    }
}
