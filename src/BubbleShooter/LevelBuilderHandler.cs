using UnityEngine;

namespace BubbleShooter
{
    /// <summary>
    /// The bubble level editor: tells LevelData whether levels go to the web level service
    /// instead of the project's files.
    /// </summary>
    public class LevelBuilderHandler : MonoBehaviour
    {
        public static LevelBuilderHandler instance;

        public bool FromWeb;

        void Awake()
        {
            instance = this;
        }
    }
}
