/*
 * Runs the two launcher balls and the dotted aim path. Create makes a waiting ball and then a
 * shooting ball. Each later CreateShootingBall promotes the waiting ball to shooter and spawns a
 * new smaller waiting ball, and SwitchBallC swaps the pair along an arc. A boost changes the
 * shooting ball's sprite and blocks swapping until OnBoostFired clears IsBoostActive.
 * ShootingBallChanged tells the next ShowBallPath to re-read the path color from the shooting
 * ball's sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BubbleShooter
{
	public class PlayerHandler : MonoBehaviour
	{
		public const float WaitingBallSize = .8f;
		public static PlayerHandler instance;
		public Transform ShootingBallPos;
		public Transform WaitingBallPos;
		public Ball WaitingBall;
		public Ball ShootingBall;
		public GameObject BallTrail;
		public Transform BallPathParent;
		public GameObject BallPathPrefab;
		public bool IsSwitchingBall;
		public bool IsBoostActive;
		public bool IsSuperAim;
		public List<BallPathScript> BallPathObjects = new List<BallPathScript>();
		Color CurrentPathColor;
		bool ShootingBallChanged;
		/// <summary>
		/// Colors of the last two balls drawn, oldest first. The newest one is also the fallback
		/// when the grid has no colors left.
		/// </summary>
		int[] LastBallTypes = new int[2] {1,2};
		public GameObject SwitchBallFinger;

		void Awake ()
		{
			IsSuperAim = false;
			instance = this;
			// The swap hint finger shows until the first swap; GameOverPanel resets the key to 0
			// after a low-level loss.
			SwitchBallFinger.SetActive(PlayerPrefs.GetInt(Keys.SwitchBallFirstTime) == 0);
		}
		
		public void Create ()
		{
			// Order matters: CreateShootingBall promotes the existing waiting ball, so the waiting
			// ball must be made first.
			CreateWaitingBall ();
			CreateShootingBall ();
		}

		public void OnBoostUseClicked (BoostGui.BoostType type)
		{
			if (GameHandler.BotTest)
				return;

			// Setting IsBoostActive makes SwitchBallOnClick refuse swaps until OnBoostFired. The
			// coroutine swaps the sprite before its first yield, so the next path color comes from
			// the boost sprite.
			OnBoostSet ();
			StartCoroutine (ChangeBallToBoost (type));
			ShootingBallChanged = true;
		}

		IEnumerator ChangeBallToBoost (BoostGui.BoostType type)
		{
			Vector3 scaleSource = ShootingBall.transform.localScale;
			Vector3 scaleTarget = scaleSource * 1.2f;
			float duration = 1f;
			float startTime = Time.time;
			float normalizeTime = 0;
			ShootingBall.boostType = type;
			// The sprite checks Bomb, giving Bomb the bomb sprite and every other type the
			// fireball sprite. The trail checks SuperBall, giving SuperBall the fireball trail and
			// every other type the bomb trail.
			ShootingBall.GetComponent<SpriteRenderer> ().sprite = type == BoostGui.BoostType.Bomb ? ReferanceHandler.instance.BallBomb : ReferanceHandler.instance.BallFireball;

			GameObject clone = Instantiate (type == BoostGui.BoostType.SuperBall ? ReferanceHandler.instance.FireballTrail : ReferanceHandler.instance.BombTrail);
			clone.transform.SetParent (ShootingBall.transform,false);
			clone.transform.position = ShootingBall.transform.position + Vector3.forward * 1f - Vector3.up*(GameGrid.instance.BallRadius * .5f);
			clone.SetActive (true);
			// The ball pulses to 1.2x over one second and back over another. Both loops are
			// skipped when ShowVisual is false, and the last line restores the original scale
			// either way.
			while (normalizeTime<1 && GameHandler.ShowVisual ()){

				normalizeTime = (Time.time - startTime)/duration;
				normalizeTime =normalizeTime > 1 ? 1 : normalizeTime;
				ShootingBall.transform.localScale = Vector3.Lerp (scaleSource, scaleTarget, normalizeTime);
				yield return null;
			}
			startTime = Time.time;
			normalizeTime = 0;
			while (normalizeTime < 1 && GameHandler.ShowVisual ())
			{
				normalizeTime = (Time.time - startTime) / duration;
				normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;
				ShootingBall.transform.localScale = Vector3.Lerp (scaleTarget, scaleSource, normalizeTime);
				yield return null;
			}
			ShootingBall.transform.localScale = scaleSource;
		}

		void OnBoostSet ()
		{
			IsBoostActive = true;
		}

		public void OnBoostFired ()
		{
			IsBoostActive = false;
		}

		public void SwitchBallOnClick ()
		{
			// Swapping is refused while a swap is animating, after game over, and while a boost is
			// armed on the current ball or a shot or grid move is under way.
			if (!IsSwitchingBall && !GameEvents.instance.IsGameOver && !IsBoostActive && GridMovement.instance.BallsReady)
			{
				Audio.instance.playSound ("SwapBall");
				StartCoroutine (SwitchBallC ());
				// Only the first swap saves SwitchBallFirstTime as 1 and hides the finger.
				if(PlayerPrefs.GetInt(Keys.SwitchBallFirstTime) == 0)
				{
					PlayerPrefs.SetInt(Keys.SwitchBallFirstTime, 1);
					SwitchBallFinger.SetActive(false);
				}
					
			}
			
		}

		public IEnumerator SwitchBallC ()
		{
			IsSwitchingBall = true;
			Vector3 waitingScale = WaitingBall.transform.localScale;
			Vector3 shootingScale = ShootingBall.transform.localScale;
			// The balls arc past each other: the one heading to the waiting spot dips and the
			// other rises by bendingAmount times sin(t·π), which is zero at both ends. With the
			// spots 2 units apart, the peak offset is 0.6.
			float bendingAmount = Vector3.Distance (WaitingBallPos.position, ShootingBallPos.position) * .3f;


			float duration = .2f;
			float startTime = Time.time;
			float normalizeTime = 0;
			while (normalizeTime < 1 && GameHandler.ShowVisual ())
			{
				normalizeTime = (Time.time - startTime) / duration;
				Vector3 bendingUp = Vector3.up * bendingAmount;
				Vector3 bendingDown = Vector3.down * bendingAmount;
				Vector3 toWaiting = Vector3.Lerp (ShootingBallPos.position, WaitingBallPos.position, normalizeTime);
				Vector3 toShooting = Vector3.Lerp (WaitingBallPos.position, ShootingBallPos.position, normalizeTime);

				toWaiting.x += bendingDown.x * Mathf.Sin (Mathf.Clamp01 (normalizeTime) * Mathf.PI);
				toWaiting.y += bendingDown.y * Mathf.Sin (Mathf.Clamp01 (normalizeTime) * Mathf.PI);
				toWaiting.z += bendingDown.z * Mathf.Sin (Mathf.Clamp01 (normalizeTime) * Mathf.PI);

				toShooting.x += bendingUp.x * Mathf.Sin (Mathf.Clamp01 (normalizeTime) * Mathf.PI);
				toShooting.y += bendingUp.y * Mathf.Sin (Mathf.Clamp01 (normalizeTime) * Mathf.PI);
				toShooting.z += bendingUp.z * Mathf.Sin (Mathf.Clamp01 (normalizeTime) * Mathf.PI);

				WaitingBall.transform.position = toShooting;
				ShootingBall.transform.position = toWaiting;
				WaitingBall.transform.localScale = Vector3.Lerp (waitingScale, shootingScale, normalizeTime);
				ShootingBall.transform.localScale = Vector3.Lerp (shootingScale, waitingScale, normalizeTime);
				yield return null;
			}
			// Snapping to the exact spots and scales and then swapping the references keeps
			// ShootingBall at the shooting spot at full size, even when the animation was skipped.
			WaitingBall.transform.position = ShootingBallPos.position;
			ShootingBall.transform.position = WaitingBallPos.position;
			WaitingBall.transform.localScale = shootingScale;
			ShootingBall.transform.localScale = waitingScale;
			Ball referanceHolder = ShootingBall;
			ShootingBall = WaitingBall;
			WaitingBall = referanceHolder;
			IsSwitchingBall = false;
			ShootingBallChanged = true;
		}

		void CreateWaitingBall ()
		{
			GameObject ball = Instantiate (ReferanceHandler.instance.BallPrefab);
			WaitingBall = ball.GetComponent<Ball> ();
			ball.transform.position = WaitingBallPos.position;
			SpriteRenderer renderer = ball.GetComponent<SpriteRenderer> ();
			float bounds = renderer.bounds.size.x;
			// Scaling by BallRadius over the sprite's current world width makes the ball
			// BallRadius wide, times 0.8. For example, a 2-unit-wide sprite with radius 1 is
			// scaled by 0.5 × 0.8 = 0.4.
			ball.transform.localScale = ball.transform.localScale * (GameGrid.instance.BallRadius / bounds) * WaitingBallSize;
			ball.SetActive (true);
			ball.GetComponent<CircleCollider2D> ().enabled = false;
			WaitingBall.SetTypes (GetRandomColorForBall (), 0, true);
		}

		public void CreateShootingBall ()
		{
			// First rerolls the waiting ball if its color is gone from the grid, since that ball
			// is about to become the shooter.
			RefreshBallsType ();
			ShootingBall = WaitingBall;
			ShootingBall.transform.position = ShootingBallPos.position;
			SpriteRenderer renderer = ShootingBall.GetComponent<SpriteRenderer> ();
			float bounds = renderer.bounds.size.x;
			// The promoted ball is 0.8 × BallRadius wide, so this multiplies its scale by 1.25 to
			// reach BallRadius.
			ShootingBall.transform.localScale = ShootingBall.transform.localScale * (GameGrid.instance.BallRadius / bounds);
			CreateWaitingBall ();
			BallsAnimations.instance.AnimateShootinBallCreation ();
			ShootingBallChanged = true;
		}

		public void ShowBallPath (ShootBallData data)
		{
			if (GameHandler.BotTest)
				return;
			if (ShootingBallChanged)
				SetColorPath ();
			// Each call hides and forgets all existing dots, and null data leaves the path hidden.
			// Since the list is empty, every point then takes a new dot from ReferanceHandler.Get.
			for (int i = 0; i < BallPathObjects.Count; i++)
			{
				BallPathObjects[i].gameObject.SetActive (false);
			}
			BallPathObjects.Clear ();
			if (data == null)
				return;
			for (int i = 0; i < data.PathPoints.Count; i++)
			{
				if (BallPathObjects.Count <= i)
				{
					GameObject go = ReferanceHandler.Get(BallPathPrefab);
					go.SetActive (true);
					go.transform.SetParent (BallPathParent);
					BallPathObjects.Add (go.GetComponent<BallPathScript> ());
				}
				BallPathObjects [i].transform.position = data.PathPoints [i];
				BallPathObjects [i].sprite.color = CurrentPathColor;
				BallPathObjects [i].SetIndex (i);
			}
		}

		int GetRandomColorForBall ()
		{
			List<int> allTypes = new List<int> ();
			foreach (int key in GameGrid.instance.ColorsCount.Keys)
			{
				if (GameGrid.instance.ColorsCount [key] > 0)
				{
					allTypes.Add (key);
				}
			}
			// If no grid color has a positive count, the most recent color is reused.
			int type = LastBallTypes [1];
			if (allTypes.Count > 0)
			{
				type = allTypes [Random.Range (0, allTypes.Count)];
			}

			// Redraws only when the pick equals both of the last two colors and more than one
			// color exists. With history {3,3} and colors {1,3}, a 3 is redrawn; with history
			// {1,2}, a 2 is kept.
			while (type == LastBallTypes [0] && (type == LastBallTypes [1] && allTypes.Count > 1))
			{
				type = allTypes [Random.Range (0, allTypes.Count)];
			}
			LastBallTypes [0] = LastBallTypes [1];
			LastBallTypes [1] = type;
			return type;
		}

		public void RefreshBallsType ()
		{
			// Stays true, and so rerolls, unless the waiting ball's type has a positive count; an
			// empty ColorsCount also rerolls.
			bool hasChange = true;
			foreach (int key in GameGrid.instance.ColorsCount.Keys)
			{
				if (GameGrid.instance.ColorsCount [key] > 0)
				{
					if (key == (int)WaitingBall.type)
					{
						hasChange = false;
					}
				}
			}
			if (hasChange)
			{
				WaitingBall.SetTypes (GetRandomColorForBall (), 0, true);
			}
		}

		void SetColorPath ()
		{
			ShootingBallChanged = false;
			if (ShootingBall == null)
				return;
			// Samples the texel at the center of the sprite's rect in its texture; GetPixel needs
			// the texture to be readable.
			int x = (int)ShootingBall.BallSprite.sprite.rect.center.x;
			int y = (int)ShootingBall.BallSprite.sprite.rect.center.y;
			CurrentPathColor = ShootingBall.BallSprite.sprite.texture.GetPixel (x, y);
		}
	}
}
