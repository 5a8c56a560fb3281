using UnityEngine;

namespace BlockBlast.Builder
{
    /// <summary>
    /// Fills the editor's objective fields with random values, for levels saved without an
    /// objective.
    /// </summary>
    public class RandomLevelGenerater : MonoBehaviour
    {

        public static RandomLevelGenerater instance;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Turns on either a bring-down objective (1 to 3 keys) or a collect-color objective (1 to
        /// 3 colours, 10 to 40 pieces each); the other one is turned off.
        /// </summary>
        public void SetRandomObjectives()
        {
            var objectives = LevelBuilderObjectives.instance;
            bool bringDown = Random.Range(0, 2) == 0;

            objectives.BringDownTypesInput.text = bringDown ? "1" : "0";
            objectives.BringDownTypesCount.text = bringDown ? Random.Range(1, 4).ToString() : "0";

            objectives.CollectColorTypesInput.text = bringDown ? "0" : Random.Range(1, 4).ToString();
            objectives.CollectColorTypesCount.text = bringDown ? "0" : (Random.Range(2, 9) * 5).ToString();
        }
    }
}
