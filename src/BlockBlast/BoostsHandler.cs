/*
 * Manages the three boosts Wand, Hammer and Brush. Their counts are saved in PlayerPrefs under the
 * enum names, mirrored into BoostsCount, and shown on three buttons. Clicking a boost that has
 * stock toggles it as BoostActive. Clicking one without stock opens BuyBoostPanel, and a purchase
 * adds 3. UseBoost plays the active boost's animation at a tapped tile and stores its effect.
 * After 0.8 s, AnimFinish runs that effect, and the effect lowers the saved count and resets
 * BoostActive to Non. All per-boost arrays use the index (int)type - 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    public class BoostsHandler : MonoBehaviour
    {

        public static BoostsHandler instance;

        /// <summary>
        /// Index 0 is Wand, 1 is Hammer and 2 is Brush. SetBoostsCount refreshes the values from
        /// PlayerPrefs.
        /// </summary>
        public int[] BoostsCount = new int[3];


        /// <summary>
        /// All four UI arrays share BoostsCount's indexing and need at least three entries, because
        /// the loops and listeners below index them up to 2.
        /// </summary>
        public Button[] BoostsButtons;
        public Text[] BoostsTexts;
        public GameObject[] BoostsPlus;
        public GameObject[] BoostsV;

        public BoostsTypes BoostActive;

        public Animator BoostAnimator;


        public enum BoostsTypes
        {
            /// <summary>
            /// Non must stay at 0. Every array index is computed as (int)type - 1, so Non has no
            /// slot.
            /// </summary>
            Non,
            Wand,
            Hammer,
            Brush
        }

        private int boostPrice = 9;

        /// <summary>
        /// Set by UseBoost and cleared by AnimFinish. While it is true, boost clicks and further
        /// UseBoost calls return at once.
        /// </summary>
        private bool boostRunnig;

        /// <summary>
        /// Holds the effect closure that UseBoost builds. AnimFinish runs it once and then sets it
        /// to null.
        /// </summary>
        private Action OnBoostFinish;

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            // First-run seed. GetInt returns 0 for a missing key, so on the first run each boost
            // is given 2 and the flag is saved so this happens only once.
            if (PlayerPrefs.GetInt("blockblastboost") != 1)
            {
                PlayerPrefs.SetInt("blockblastboost", 1);
                PlayerPrefs.SetInt(BoostsTypes.Wand.ToString(), 2);
                PlayerPrefs.SetInt(BoostsTypes.Hammer.ToString(), 2);
                PlayerPrefs.SetInt(BoostsTypes.Brush.ToString(), 2);
            }

            InitBoostsUI();

            SetBoostsOnClick();
        }

        public void OnBoostClicked(BoostsTypes type)
        {
            // Clicks are ignored while the buy panel is open or still moving, or while a boost
            // animation is running.
            if (BuyBoostPanel.instance.IsIn || BuyBoostPanel.instance.IsMoving || boostRunnig)
            {
                return;
            }

            Audio.instance.playSound("Click");

            int index = ((int)type) - 1;
            if (BoostsCount[index] > 0)
            {
                ActivateBoost(type);
            }
            else
            {
                OpenBuyBoost(type);
            }
        }

        private void ActivateBoost(BoostsTypes type)
        {
            // Clicking the already active boost deselects it.
            if (BoostActive != type)
            {
                BoostActive = type;
            }
            else
            {
                BoostActive = BoostsTypes.Non;
            }

            OnBoostSelectedChange();
        }

        #region Boosts UI

        private void OnBoostSelectedChange()
        {
            for (int i = 0; i < BoostsV.Length; i++)
            {
                // The checkmark shows only on the active boost. Its count text is hidden, as is
                // the text of any boost with 0 stock.
                BoostsV[i].gameObject.SetActive(i + 1 == ((int)BoostActive));
                BoostsTexts[i].gameObject.SetActive(i + 1 != ((int)BoostActive) && BoostsCount[i] > 0);
            }
        }

        private void OpenBuyBoost(BoostsTypes type)
        {
            int index = ((int)type) - 1;

            Action OnPurchased = () =>
            {
                // Reads the saved count from PlayerPrefs rather than from BoostsCount, adds 3 and
                // saves it.
                var count = PlayerPrefs.GetInt(type.ToString());
                count += 3;
                PlayerPrefs.SetInt(type.ToString(), count);
                InitBoostsUI();
                // ActivateBoost(Non) always ends at Non. If another boost is active it switches to
                // Non, and if Non is already active the toggle branch sets Non again.
                ActivateBoost(BoostsTypes.Non);

            };

            BuyBoostPanel.instance.SetUp(BoostsButtons[index].image.sprite, type.ToString(), boostPrice, OnPurchased);
        }

        /// <summary>
        /// Each call adds another set of listeners, so it runs only once, from Start.
        /// </summary>
        public void SetBoostsOnClick()
        {
            BoostsButtons[0].onClick.AddListener(
                delegate { OnBoostClicked(BoostsTypes.Wand); }
                );
            BoostsButtons[1].onClick.AddListener(
               delegate { OnBoostClicked(BoostsTypes.Hammer); }
               );
            BoostsButtons[2].onClick.AddListener(
               delegate { OnBoostClicked(BoostsTypes.Brush); }
               );
        }

        public void InitBoostsUI()
        {
            SetBoostsCount();
            SetBoostsText();
        }

        public void SetBoostsCount()
        {
            // read from saved cache...
            BoostsCount[0] = PlayerPrefs.GetInt(BoostsTypes.Wand.ToString());
            BoostsCount[1] = PlayerPrefs.GetInt(BoostsTypes.Hammer.ToString());
            BoostsCount[2] = PlayerPrefs.GetInt(BoostsTypes.Brush.ToString());
        }

        public void SetBoostsText()
        {
            // set the boosts count txt
            for (int i = 0; i < BoostsCount.Length; i++)
            {
                BoostsTexts[i].text = BoostsCount[i].ToString();

                BoostsTexts[i].gameObject.SetActive(BoostsCount[i] > 0);
                BoostsPlus[i].gameObject.SetActive(BoostsCount[i] <= 0);

                // Hides every checkmark without changing BoostActive. Callers that need the marks
                // redrawn call OnBoostSelectedChange afterwards.
                BoostsV[i].gameObject.SetActive(false);
            }
        }

        private void OnBoostUsed(BoostsTypes type)
        {
            // Decrements the value saved in PlayerPrefs and then reloads BoostsCount and the UI
            // from it.
            int count = PlayerPrefs.GetInt(type.ToString());
            count -= 1;
            PlayerPrefs.SetInt(type.ToString(), count);
            InitBoostsUI();
        }
        #endregion

        /// <summary>
        /// We use boost...
        /// </summary>
        /// <param name="tile"> Tile which was clicked/taped for boost usage</param>
        public void UseBoost(Tile tile)
        {
            if (boostRunnig)
            {
                return;
            }

            boostRunnig = true;

            // Moves the boost animation onto the tapped tile.
            BoostAnimator.transform.position = tile.transform.position;
            // This default also applies when BoostActive is Non. In that case no effect is stored,
            // and AnimFinish only clears boostRunnig.
            var animationName = "brushAnim";
            // Captured so the closures spend the boost that was active at tap time, even if
            // BoostActive changes during the delay.
            var currentBoost = BoostActive;
            if (BoostActive == BoostsTypes.Brush)
            {
                animationName = "brushAnim";
                var tiles = Board.instance.GetAroundTiles(tile, 1);

                OnBoostFinish = delegate
                {
                    // One existing color is chosen once, so every Normal tile in the 3×3 area gets
                    // the same color. Tiles of any other type stay unchanged.
                    var randomColor = GameHandler.instance.GetRandomColorExsiting();
                    for (int i = 0; i < tiles.Count; i++)
                    {
                        PlayObject playObject = tiles[i].GetMainObject();
                        if (playObject == null)
                        {
                            continue;
                        }

                        if (playObject.MainType == PlayObject.PlayObjectType.Normal)
                        {
                            playObject.ChangeType(PlayObject.PlayObjectType.Normal, new CounterByReferance(), 0, randomColor);
                        }
                    }
                    // Only the brush effect sets CanClick back to true here; the hammer and wand
                    // effects hand their tiles to StartLogic instead.
                    GameHandler.instance.CanClick = true;
                    OnBoostUsed(currentBoost);
                    BoostActive = BoostsTypes.Non;
                };
            }

            if (BoostActive == BoostsTypes.Hammer)
            {
                animationName = "hammerAnim";
                var tiles = Board.instance.GetAroundTiles(tile, 1);
                // The clicked tile is moved to the front to be handled first.
                int centerIndex = tiles.IndexOf(tile);
                // In a full 3×3 square the center sits at index 4 and is swapped with index 0. At
                // corner (0,0) the center is already at index 0, so no swap happens.
                if (centerIndex > 0)
                {
                    //switch first with the center
                    var firstTile = tiles[centerIndex];
                    var centerTile = tiles[0];
                    tiles[centerIndex] = centerTile;
                    tiles[0] = firstTile;
                }

                OnBoostFinish = delegate
                {
                    // Started on GameHandler so the coroutine runs on that object rather than on
                    // this handler.
                    GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(tiles, true));
                    OnBoostUsed(currentBoost);
                    BoostActive = BoostsTypes.Non;
                };
            }
            if (BoostActive == BoostsTypes.Wand)
            {
                animationName = "wandAnim";
                List<Tile> tiles = new List<Tile> { tile };
                OnBoostFinish = delegate
                {
                    GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(tiles, true));
                    OnBoostUsed(currentBoost);
                    BoostActive = BoostsTypes.Non;
                };
            }

            BoostAnimator.Play(animationName);
            // Delays the effect by 0.8 s through Invoke on this component.
            Invoke(nameof(AnimFinish), .8f);
        }

        public void AnimFinish()
        {
            if (OnBoostFinish != null)
            {
                OnBoostFinish();
            }
            // Cleared after running so a later AnimFinish cannot repeat the effect.
            OnBoostFinish = null;
            boostRunnig = false;
        }
    }
}
