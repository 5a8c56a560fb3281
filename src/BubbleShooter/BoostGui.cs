using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// A boost button. Its count is saved in PlayerPrefs under the boost's name.
    /// </summary>
    public class BoostGui : MonoBehaviour
    {
        public enum BoostType { None, Bomb, SuperBall }

        public BoostType Type;
        public int Price;
        public Sprite Icon;
        public Text CountText;
        /// <summary>
        /// The hint shown until a boost is pressed the first time (Keys.PressedBoost).
        /// </summary>
        public GameObject Finger;

        /// <summary>
        /// Called by GameGui once the button has its place and size.
        /// </summary>
        public void OnFinishPositioning()
        {
            RefreshCount();
            Finger.SetActive(PlayerPrefs.GetInt(Keys.PressedBoost) == 0);
        }

        public void RefreshCount()
        {
            CountText.text = PlayerPrefs.GetInt(Type.ToString()).ToString();
        }

        /// <summary>
        /// Arms the boost on the shooting ball while some are left, else offers to buy more.
        /// Refused while a boost is armed, a shot or swap is under way, or the game is over.
        /// </summary>
        public void OnClick()
        {
            if (PlayerHandler.instance.IsBoostActive || PlayerHandler.instance.IsSwitchingBall ||
                !GridMovement.instance.BallsReady || GameEvents.instance.IsGameOver)
                return;
            Audio.instance.playSound("Click");
            PlayerPrefs.SetInt(Keys.PressedBoost, 1);
            Finger.SetActive(false);
            int count = PlayerPrefs.GetInt(Type.ToString());
            if (count > 0)
            {
                PlayerPrefs.SetInt(Type.ToString(), count - 1);
                RefreshCount();
                PlayerHandler.instance.OnBoostUseClicked(Type);
            }
            else
            {
                GameGui.instance.OnBuyBoost(this);
            }
        }
    }
}
