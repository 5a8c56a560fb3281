using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// The bubble level editor: saves, loads and plays the level in LevelInputField through
    /// LevelData, with its star scores and moves; FromWeb sends levels to the web level service
    /// instead of the project's files.
    /// </summary>
    public class LevelBuilderHandler : MonoBehaviour
    {
        public static LevelBuilderHandler instance;

        public bool FromWeb;

        public InputField LevelInputField;
        public InputField ScoreThreeInputField;
        public InputField ScoreTwoInputField;
        public InputField ScoreOneInputField;
        public InputField MovesMaxInputField;
        public InputField MovesMinInputField;

        /// <summary>
        /// The ball type a clicked cell gets; 0 empties it.
        /// </summary>
        public int SelectedType;

        void Awake()
        {
            instance = this;
        }

        public void SetSelectedTypeOnClick(int type)
        {
            SelectedType = type;
        }

        public void SaveLevel()
        {
            LevelData data = new LevelData();
            if (!int.TryParse(LevelInputField.text, out data.Level))
                return;
            data.ScoreThree = int.Parse(ScoreThreeInputField.text);
            data.ScoreTwo = int.Parse(ScoreTwoInputField.text);
            data.ScoreOne = int.Parse(ScoreOneInputField.text);
            data.MovesMax = int.Parse(MovesMaxInputField.text);
            data.MovesMin = int.Parse(MovesMinInputField.text);
            data.Save();
        }

        /// <summary>
        /// A missing level leaves the grid and the fields as they were. From the web only the grid
        /// is loaded, by the LevelData the web level service makes.
        /// </summary>
        public void LoadLevel()
        {
            LevelData data = new LevelData();
            if (!int.TryParse(LevelInputField.text, out data.Level))
                return;
            data.Load(data.Level, true);
            if (data.Json == null)
                return;
            ScoreThreeInputField.text = data.ScoreThree.ToString();
            ScoreTwoInputField.text = data.ScoreTwo.ToString();
            ScoreOneInputField.text = data.ScoreOne.ToString();
            MovesMaxInputField.text = data.MovesMax.ToString();
            MovesMinInputField.text = data.MovesMin.ToString();
        }

        /// <summary>
        /// Plays the saved level file, as GameHandler reads it.
        /// </summary>
        public void PlayLevel()
        {
            int level;
            if (!int.TryParse(LevelInputField.text, out level))
                return;
            GameHandler.CurrentLevel = level;
            SceneManager.LoadScene("GameBbl");
        }
    }
}
