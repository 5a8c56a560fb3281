using UnityEngine;

namespace BlockBlast
{
    /// <summary>
    /// Sprites of the pieces and of the editor cells.
    /// </summary>
    public class ReferanceHandler : MonoBehaviour
    {
        public static ReferanceHandler instance;

        public Sprite EditorEmpty;
        public Sprite Box;
        public Sprite IceBlock;
        public Sprite JellyFrame;
        public Sprite Ice;
        public Sprite Lock;
        public Sprite Cloud;
        public Sprite[] MissionKey;

        /// <summary>
        /// One per PlayObjectColor.
        /// </summary>
        public Sprite[] Colors;
        public Sprite Horizontal;
        public Sprite Vertical;

        private void Awake()
        {
            instance = this;
        }
    }
}
