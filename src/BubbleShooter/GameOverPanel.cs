/*
 * Shows the end-of-level panel. SetUp saves the result to PlayerPrefs, reports it, fills the
 * texts, zeroes the star scales, may grant coins and then shows the panel. OnFinishEnter, a
 * MenuPanel override, then pops in the earned stars. Level, score, stars and scene names come from
 * the bubble shooter classes when ProjectSelector reports that game type, and from OverRideEvents
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace BubbleShooter
{
	public class GameOverPanel : MenuPanel
	{
		public static GameOverPanel instnace;

		public Text WinLoseText;
		public Text ScoreText;
		public Text RetryNextText;
		int currentLevel;
		int starsCount;
		public Transform[] Stars;
		public GameObject RateUs;
		public GameObject CoinWon;
		bool Win;

		public void Awake ()
		{
			// Awake both registers the static instance and hides the panel. InitUIPanels also
			// calls it directly, so it can run more than once.
			instnace = this;
			gameObject.SetActive (false);
		}

		public void SetUp (bool win, bool reward)
		{
			// Bot test runs return before anything is saved, reported or shown.
			if (GameHandler.BotTest)
				return;
			PlayerPrefs.SetInt(Keys.LastGameWon, win ? 1 : 0);
			int level = GameHandler.CurrentLevel;
			if(ProjectSelector.instance.CurrentGameType != ProjectSelector.GameType.BubbleShooter)
			{
				level = OverRideEvents.instance.GetCurrentLevel();
			}
			if(AnalyticsHandler.instance != null)
			{
				AnalyticsHandler.instance.SendLevelOver(level, win);
			}
			AdsManager.CheckShowGameOverAd();
			// A loss before level 20 resets the swap and boost first-time keys for bubble shooter,
			// so PlayerHandler shows the swap finger again; other game types handle it in
			// OverRideEvents. For example, losing level 19 resets them and losing level 20 does
			// not.
			if(!win && level < 20)
			{
				OnDidntWinLowLevel();
			}
			Win = win;
			WinLoseText.text = "Game " + (win ? "Won" : "Lost");
			RetryNextText.text = win ? "Next" : "Retry";
			ScoreText.text = "Score : " + GetScore().ToString();
			starsCount = GetStarsCount();
			// Stars start at zero scale and AnimateStars grows only the earned ones, so unearned
			// stars stay invisible.
			for (int i = 0; i < Stars.Length; i++)
			{
				Stars [i].localScale = Vector3.zero;
			}
			Show ();
			if (win)
				Audio.instance.playSound ("GameWin");
			
			// Rate-us appears only on a win above level 4 while UserRated is still 0. Winning
			// level 5 unrated shows it; winning level 4 does not.
			RateUs.SetActive (PlayerPrefs.GetInt (Keys.UserRated) == 0 && level > 4 && win);
			// Reward is independent of win: it replaces the score line with the coin notice and
			// adds 2 coins to the saved currency.
			if (reward) {
				CoinWon.SetActive (true);
				ScoreText.gameObject.SetActive (false);
				int currency = PlayerPrefs.GetInt (Keys.Currency);
				currency += 2;
				PlayerPrefs.SetInt (Keys.Currency, currency);
			}
		}
		
		void OnDidntWinLowLevel()
		{
			if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
			{
				PlayerPrefs.SetInt(Keys.SwitchBallFirstTime, 0);
				PlayerPrefs.SetInt(Keys.PressedBoost, 0);
			}
			else
			{
				OverRideEvents.instance.OnDidntWinLowLevel();
			}
		}

		int GetScore()
		{
			if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
			{
				return GameEvents.instance.Score;
			}
			return OverRideEvents.instance.GetScore();
		}

		int GetStarsCount()
		{
			if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
			{
				return GameEvents.instance.StarsCount;
			}
			return OverRideEvents.instance.GetStarsCount();
		}

		string GetMapSceneName()
		{
			if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
			{
				return "Map";
			}
			return OverRideEvents.instance.GetMapSceneName();
		}

		string GetGameSceneName()
		{
			if(ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
			{
				return "GameBbl";
			}
			return OverRideEvents.instance.GetGameSceneName();
		}

		public void OnClickClose ()
		{
			if (IsMoving)
				return;
			Audio.instance.playSound ("Click");
			
			SceneManager.LoadScene (GetMapSceneName());
		}
		

		public void OnClickRetryNext ()
		{
			if (IsMoving)
				return;
			Audio.instance.playSound ("Click");
            // Next after a win returns to the map, while Retry after a loss reloads the game
            // scene.
            SceneManager.LoadScene(Win ? GetMapSceneName() : GetGameSceneName());
        }

		public override void OnFinishEnter ()
		{
			StartCoroutine (AnimateStars (starsCount));
		}

		/// <summary>
		/// Each earned star grows from 0.2 to 1.1 and then settles to 1, with each phase lasting
		/// speedA (0.15 s). With stars = 2 and three Transforms, indices 0 and 1 animate and index
		/// 2 is skipped.
		/// </summary>
		IEnumerator AnimateStars (int stars)
		{
			float speedFast = .05f;
			float speedSlow = .15f;
			Vector3 startScale = Vector3.one * .2f;
			Vector3 midScale = Vector3.one * 1.1f;
			Vector3 endScale = Vector3.one;
			float speedA = speedSlow;
			float speedB = speedSlow;
			for (int i = 0; i < Stars.Length; i++)
			{
				if (i > stars - 1)
					continue;
				if (Win)
					Audio.instance.playSound("StarAchived");
				float startTime = Time.time;
				float normalize = 0;
				while (normalize < 1)
				{
					normalize = (Time.time - startTime) / speedA;
					normalize = normalize > 1 ? 1 : normalize;
					Stars [i].localScale = Vector3.Lerp (startScale, midScale, normalize);
					yield return null;
				}
				startTime = Time.time;
				normalize = 0;
				while (normalize < 1)
				{
					normalize = (Time.time - startTime) / speedA;
					normalize = normalize > 1 ? 1 : normalize;
					Stars [i].localScale = Vector3.Lerp (midScale, endScale, normalize);
					yield return null;
				}
			}
		}
	}
}
