/*
 * Drives the in-game HUD: the move and score texts, the three-star progress bar, the pause menu
 * button, and the size and position of the boost and switch buttons. Create must run after
 * GameGrid has computed BallRadius, since every button is scaled from it. A score change converts
 * the score into a fill fraction that awards stars at fixed thresholds and pulses each star once.
 * A win stores the best stars and score per level in PlayerPrefs before showing GameOverPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class GameGui : MonoBehaviour
    {
        public static GameGui instance;


        public Text ScoreText;
        public TextMesh MovesText;

        public RectTransform SwitchBallButton;
        public RectTransform BoostLeft;
        public RectTransform BoostRight;
        public RectTransform BoostDown;
        public RectTransform SpinnigSwitch;
        public Transform BoostLeftPos;
        public Transform BoostRightPos;

        /// <summary>
        /// Highest star already awarded (0..3), so each star fires its sound and animation only
        /// once.
        /// </summary>
        int animateBarStar = 0;
        public Image StarBar;
        public Transform[] StarsBarParents;


        void Awake()
        {
            instance = this;
        }
        public void Create()
        {
            OnMovesChange(GameEvents.instance.MaxMoves);
            SetSwitchButtonPosition();
            SetBoostsPosition();

        }

        public void OnClickMenu()
        {
            // By operator precedence, the menu is ignored while balls are not ready during play,
            // or while any panel is open.
            if ((!GameEvents.instance.IsGameOver) && (!GridMovement.instance.BallsReady) || PanelController.instance.CurrentlyIn)
                return;
            PanelController.instance.PauseGame.Show();
            Audio.instance.playSound("Click");
        }


        public void OnBuyBoost(BoostGui boost)
        {
            BuyBoostPanel.instance.SetUp(boost);
        }
        public void OnMovesChange(int amount)
        {
            MovesText.text = amount.ToString();
        }
        public void OnScoreChange(int amount)
        {
            ScoreText.text = amount.ToString();
            // Example: with MaxScore 1000, a score of 200 gives 0.23 (one star) and 740 gives
            // 0.851 (three stars).
            UpdateStarsBar((float)amount / GameEvents.instance.MaxScore * 1.15f);


        }
        void UpdateStarsBar(float precent)
        {
            // The checks are independent, so one large score jump can award several stars and
            // start several animations in the same call.
            if(precent > 0.2f && animateBarStar < 1)
            {
                animateBarStar = 1;
                GameEvents.instance.StarsCount = 1;
                StartCoroutine(AnimateStarsBar(1));
                Audio.instance.playSound("StarAchived");

            }
            if (precent > 0.45f && animateBarStar < 2)
            {
                animateBarStar = 2;
                GameEvents.instance.StarsCount = 2;
                StartCoroutine(AnimateStarsBar(2));
                Audio.instance.playSound("StarAchived");
            }
            if (precent > 0.85f && animateBarStar < 3)
            {
                animateBarStar = 3;
                GameEvents.instance.StarsCount = 3;
                StartCoroutine(AnimateStarsBar(3));
                Audio.instance.playSound("StarAchived");
            }
            StarBar.fillAmount = precent;
        }
        /// <summary>
        /// Grows the star's parent from 1 to 1.5 times its size over 0.3 s, then back. Clamping
        /// makes the last frame reach the exact end scale. StarsBarParents needs at least three
        /// entries.
        /// </summary>
        IEnumerator AnimateStarsBar(int stars)
        {
            float StartTime = Time.time;
            float NormalizeTime = 0;
            while(NormalizeTime < 1)
            {
                NormalizeTime = (Time.time - StartTime) / 0.3f;
                NormalizeTime = NormalizeTime > 1 ? 1 : NormalizeTime;
                StarsBarParents[stars -1].transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.5f, NormalizeTime);
                yield return null;
            }
            StartTime = Time.time;
            NormalizeTime = 0;
            while (NormalizeTime < 1)
            {
                NormalizeTime = (Time.time - StartTime) / 0.3f;
                NormalizeTime = NormalizeTime > 1 ? 1 : NormalizeTime;
                StarsBarParents[stars - 1].transform.localScale = Vector3.Lerp(Vector3.one * 1.5f,Vector3.one, NormalizeTime);
                yield return null;
            }
           
        }
        public void OnBubblesGroupPopped(int amount)
        {

        }
        /// <summary>
        /// Promotion shows only on a level divisible by 3 that is beaten for the first time; the
        /// check must read Keys.MaxLevelCompleded before it is updated.
        /// </summary>
        public void OnGameWin()
        {
            int maxCompletedLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded); 
            bool showPromotion = GameHandler.CurrentLevel % 3 == 0 && GameHandler.CurrentLevel > maxCompletedLevel;
            

            // Keeps only the highest completed level; the promotion check above has already read
            // the old value.
            if (maxCompletedLevel < GameHandler.CurrentLevel)
                PlayerPrefs.SetInt(Keys.MaxLevelCompleded, GameHandler.CurrentLevel);

            // Keys are per level (key plus level number). PlayerPrefs.GetInt returns 0 for a
            // missing key, so a first win always stores its stars and score.
            int currentStars = PlayerPrefs.GetInt(Keys.LevelStars + GameHandler.CurrentLevel.ToString());
            int currentScore = PlayerPrefs.GetInt(Keys.LevelScore + GameHandler.CurrentLevel.ToString());

            if (currentStars < GameEvents.instance.StarsCount)
                PlayerPrefs.SetInt(Keys.LevelStars + GameHandler.CurrentLevel.ToString(),GameEvents.instance.StarsCount);
            if (currentScore < GameEvents.instance.Score)
                PlayerPrefs.SetInt(Keys.LevelScore + GameHandler.CurrentLevel.ToString(), GameEvents.instance.Score);



            GameOverPanel.instnace.SetUp(true, showPromotion);

        }
        public void OnGameLose()
        {
            GameOverPanel.instnace.SetUp(false, false);
        }
        public void OnPromotionEndGame()
        {
            
        }
        /// <summary>
        /// Each button is scaled so its world width is a multiple of BallRadius: 1.3 for left and
        /// down, 1.5 for right. Example: a width of 2 with BallRadius 1 multiplies the scale by
        /// 0.65.
        /// </summary>
        void SetBoostsPosition()
        {

            BoostLeft.position = BoostLeftPos.position;

            BoostRight.position = BoostRightPos.position;
            

            Vector3[] corners = new Vector3[4];
            BoostLeft.GetWorldCorners(corners);
            float boostWidth = Mathf.Abs(corners[0].x - corners[2].x);
            BoostLeft.localScale = BoostLeft.localScale *
                (GameGrid.instance.BallRadius * 1.3f/ boostWidth);

            corners = new Vector3[4];
            BoostRight.GetWorldCorners(corners);
            boostWidth = Mathf.Abs(corners[0].x - corners[2].x);
            BoostRight.localScale = BoostRight.localScale *
                (GameGrid.instance.BallRadius * 1.5f / boostWidth);
            
            corners = new Vector3[4];
            BoostDown.GetWorldCorners(corners);
            boostWidth = Mathf.Abs(corners[0].x - corners[2].x);
            BoostDown.localScale = BoostDown.localScale *
                (GameGrid.instance.BallRadius * 1.3f / boostWidth);


            // Half the canvas height in local units, used to push the down button toward the
            // bottom edge.
            float parentHeight = BoostDown.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y /2;
          
            // Uses the scaled height, so the position must be computed after the scaling above.
            BoostDown.localPosition = new Vector3(0, -parentHeight + 
                BoostDown.sizeDelta.y * BoostDown.localScale.y *0.55f,
              BoostDown.localPosition.z);
              
            // Called last, once the position and scale are final.
            BoostRight.GetComponent<BoostGui>().OnFinishPositioning();
            BoostLeft.GetComponent<BoostGui>().OnFinishPositioning();
        }

        void SetSwitchButtonPosition()
        {
            // Puts the button on the waiting ball, one unit along negative z.
            SwitchBallButton.transform.position = PlayerHandler.instance.WaitingBallPos.position 
                + new Vector3(0,0,-1);

            Vector3[] corners = new Vector3[4];
            SwitchBallButton.GetWorldCorners(corners);
            float boostWidth = Mathf.Abs(corners[0].x - corners[2].x);
            SwitchBallButton.localScale = SwitchBallButton.localScale *
                (GameGrid.instance.BallRadius * 1.6f / boostWidth);


            StartCoroutine(SpinSwitchButton());

        }
        /// <summary>
        /// Never ends; it turns the icon at 60 degrees per second about z for the life of this
        /// object.
        /// </summary>
        IEnumerator SpinSwitchButton()
        {
            float speed = 60;
            while (true)
            {
                SpinnigSwitch.localEulerAngles = SpinnigSwitch.localEulerAngles + new Vector3(0,0,speed) * Time.deltaTime;
                yield return null;
            }
        }
    }
}
