/*
 * Supplies the game's own answers to the OverRideEvents base. Move purchases and losses are passed
 * on to GameHandler.instance, and score and stars are read back from it. Scene names and the level
 * folder come back as fixed strings. Before play, the chosen level's parsed JSON and number are
 * stored in GameHandler statics. Awake fills the shared instance field only when it is still null,
 * so the first instance to wake keeps it.
 */
using BlockBlast.Builder;
using SimpleJSON;
using UnityEngine;

namespace BlockBlast
{
    public class BloackBlastOverRideEvents : OverRideEvents
    {
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        public override void OnMoreMoves(int amount)
        {
            GameHandler.instance.OnMoreMoves(amount);
        }

        public override void OnDidntGetMoreMoves()
        {
            GameHandler.instance.OnGameLose();
        }

        public override void OnDidntWinLowLevel()
        {
            PlayerPrefs.SetInt(Keys.ShowObjectivesFinger, 0);
        }

        public override int GetScore()
        {
            return GameHandler.instance.ScoreMade;
        }

        public override int GetStarsCount()
        {
            return GameHandler.instance.GetStarsCount();
        }

        public override string GetMapSceneName()
        {
            return "Map";
        }

        public override string GetGameSceneName()
        {
            return "BlockBlastGame";
        }

        public override string GetLevelsFolderPath()
        {
            return Application.dataPath + "/BlockBlast/Resources/Json/";
        }

        /// <summary>
        /// Parses the level JSON into GameHandler.LevelJson and keeps the level number, which
        /// GetCurrentLevel later reads back from GameHandler.LevelNumber.
        /// </summary>
        public override void OnPressedPlayLevelButton(int level, string json)
        {
            GameHandler.LevelJson = JSON.Parse(json).AsObject;
            GameHandler.LevelNumber = level;
        }

        public override bool CanOpenPauseMenu()
        {
            return true;
        }

        /// <summary>
        /// Levels up to 202 map to themselves. Above that they wrap into file levels 20 through
        /// 201, a cycle of 182. For example, 203 maps to 20 + 1 % 182 = 21, 383 maps to 201, and
        /// 384 maps to 20 + 182 % 182 = 20.
        /// </summary>
        public override int GetFileLevel(int level)
        {
            int StartLoopLevel = 20;
            int EndLoopLevel = 202;
            int modulLevel = EndLoopLevel - StartLoopLevel;
            // A level of exactly 202 fails the strict comparison and is returned unchanged.
            return EndLoopLevel < level ? StartLoopLevel + ((level - EndLoopLevel) % modulLevel) : level;
        }

        public override int GetCurrentLevel()
        {
            return GameHandler.LevelNumber;
        }
    }
}
