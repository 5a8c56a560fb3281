/*
 * Builds a level from its JSON in Start and then waits for taps. A tap goes to the selected boost,
 * or, for a group or a boost piece, starts the StartLogic coroutine. StartLogic spends a move,
 * clears tiles with staggered animations, and repeats refilling and key collection, waiting each
 * time until the shared CounterByReferance returns to zero. CanClick is off from the tap until the
 * board settles. It comes back on, with OnCanClick raised, only when the level is neither won nor
 * out of moves; otherwise OnGameOver and the game-over panel, or the no-moves panel, follow.
 * OnMoreMoves reopens play, and OnGameLose ends it as lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast
{
    /// <summary>
    /// Runs a level: builds it from LevelJson, plays the taps, lets pieces fall and refill, counts
    /// moves, score and objectives, and ends the level.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// Saved ObjectiveType numbers are cast to this enum, and LevelObjectives indexes its piece
        /// table by it, so the member order must stay as it is.
        /// </summary>
        public enum LevelObjective
        {
            BringDown,
            CollectColor,
            CollectIce,
            CollectBox,
            CollectJelly,
            ClearIce
        }

        public static GameHandler instance;

        /// <summary>
        /// The level to play; when null, level LevelNumber is read from the levels folder.
        /// </summary>
        public static JSONClass LevelJson;
        /// <summary>
        /// Read only when LevelJson is null at Start.
        /// </summary>
        public static int LevelNumber = 1;

        /// <summary>
        /// Seconds a falling piece takes per tile.
        /// </summary>
        public float MoveDownSpeed = .06f;

        /// <summary>
        /// Seconds a clear waits per tile of distance from the tapped tile.
        /// </summary>
        public float DistanceDelay = .04f;

        /// <summary>
        /// Raised by PieceScore for each cleared tile; GetStarsCount measures it against
        /// levelScore.
        /// </summary>
        [HideInInspector] public int ScoreMade;
        /// <summary>
        /// Holds the moves left: each non-boost play takes one, OnMoreMoves adds, and StartLogic
        /// ends the level at zero or below.
        /// </summary>
        [HideInInspector] public int MaxMoves;
        /// <summary>
        /// Off while a play or boost runs, and before Start finishes; OnTileClicked ignores taps
        /// until it is set again.
        /// </summary>
        [HideInInspector] public bool CanClick;

        public Text MovesText;
        public Text ScoreText;

        public event Action OnCanClick;
        public event Action<bool> OnGameOver;

        private const int PieceScore = 10;

        /// <summary>
        /// GetRandomColor draws from the first colorsCount colours, so 4 gives Red to Yellow.
        /// </summary>
        private int colorsCount;
        private int levelScore;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            if (LevelJson == null)
            {
                var events = OverRideEvents.instance;
                string data = SaveAndReadFromFile.ReadFile(events.GetFileLevel(LevelNumber), events.GetLevelsFolderPath());
                // The text "null" is how a missing file comes back; Start then stops before
                // building anything, and CanClick stays false.
                if (data == "null")
                {
                    Debug.LogError("No level file for level " + LevelNumber);
                    return;
                }
                events.OnPressedPlayLevelButton(LevelNumber, data);
            }

            var board = LevelJson["board"];
            for (int i = 0; i < board.Count; i++)
            {
                // Cell code 0 marks a tile that does not exist, and any other code is cast
                // straight to PlayObjectType, so 13 places a MissionKey.
                int type = int.Parse(board[i]["M"]);
                Board.instance.TileDatas.Add(new TileData
                {
                    X = int.Parse(board[i]["X"]),
                    Y = int.Parse(board[i]["Y"]),
                    Exist = type != 0,
                    MainPlayObject = (PlayObject.PlayObjectType)type
                });
            }

            LevelObjectives.instance.Create(GetObjectivesDataFromLevelJson(LevelJson["objs"].AsObject));

            var rules = LevelJson["rules"];
            MaxMoves = int.Parse(rules["moves"]);
            colorsCount = int.Parse(rules["colors"]);
            levelScore = int.Parse(rules["score"]);

            Board.instance.Create();
            ShowCounts();

            if (BotTester.instance != null)
            {
                BotTester.instance.LevelStarted();
            }

            // Input opens only after the board is built and the bot has been told.
            CanClick = true;
            if (OnCanClick != null)
            {
                OnCanClick();
            }
        }

        /// <summary>
        /// Reads the objectives as LevelBuilderHandler.ConvertObjectivesToJson writes them.
        /// </summary>
        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONClass json)
        {
            List<ObjectiveData> objectives = new List<ObjectiveData>();
            for (int i = 0; i < json.Count; i++)
            {
                // IsOn is true only for the exact text "1"; every other field must parse as an
                // integer.
                objectives.Add(new ObjectiveData
                {
                    IsOn = json[i]["IsOn"].Value == "1",
                    ObjectiveType = (LevelObjective)int.Parse(json[i]["ObjectiveType"]),
                    mainType = (PlayObject.PlayObjectType)int.Parse(json[i]["mainType"]),
                    subType = (PlayObject.PlayObjectColor)int.Parse(json[i]["subType"]),
                    TotalCount = int.Parse(json[i]["TotalCount"]),
                    TotalTypes = int.Parse(json[i]["TotalTypes"])
                });
            }
            return objectives;
        }

        /// <summary>
        /// A tap: goes to the selected boost, else plays a group of two or more, or a boost piece.
        /// </summary>
        public void OnTileClicked(Tile tile)
        {
            PlayObject playObject = tile.GetMainObject();
            // Taps are ignored while input is off, while a panel is open, or on a tile with no
            // piece.
            if (!CanClick || PanelController.instance.CurrentlyIn || playObject == null)
            {
                return;
            }

            if (BoostsHandler.instance.BoostActive != BoostsHandler.BoostsTypes.Non)
            {
                // Input is turned off before the handover, so no second tap lands while the boost
                // runs.
                CanClick = false;
                BoostsHandler.instance.UseBoost(tile);
                return;
            }

            // Obstacles and keys cannot be played by tapping.
            if (playObject.MainType != PlayObject.PlayObjectType.Normal && !playObject.IsBoost())
            {
                return;
            }

            List<Tile> group = GetGroup(tile);
            // A lone Normal piece does nothing and costs no move, while a lone boost piece still
            // fires.
            if (group.Count > 1 || playObject.IsBoost())
            {
                StartCoroutine(StartLogic(group, false));
            }
        }

        /// <summary>
        /// The side-connected Normal pieces of the tile's colour, or the side-connected boost pieces.
        /// </summary>
        private List<Tile> GetGroup(Tile tile)
        {
            PlayObject first = tile.GetMainObject();
            List<Tile> group = new List<Tile> { tile };
            // The list grows while it is walked, so each added tile has its own neighbours checked
            // in turn, a breadth-first fill starting at the tapped tile.
            for (int i = 0; i < group.Count; i++)
            {
                foreach (Tile side in group[i].GetSideTiles())
                {
                    PlayObject playObject = side.GetMainObject();
                    if (playObject == null || group.Contains(side))
                    {
                        continue;
                    }

                    // Boost pieces join one another whatever their direction, so a Horizontal
                    // beside a Vertical fires both; Normal pieces join only the same colour.
                    if (first.IsBoost() ? playObject.IsBoost() : playObject.MainType == PlayObject.PlayObjectType.Normal && playObject.SubType == first.SubType)
                    {
                        group.Add(side);
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Every group a tap would play: two or more Normal pieces of one colour, or boost pieces.
        /// </summary>
        public List<List<Tile>> GetAllHints()
        {
            List<List<Tile>> hints = new List<List<Tile>>();
            List<Tile> grouped = new List<Tile>();
            for (int x = 0; x < Board.MaxBoardCells; x++)
            {
                for (int y = 0; y < Board.MaxBoardCells; y++)
                {
                    Tile tile = Board.GetTile(x, y);
                    PlayObject playObject = tile.GetMainObject();
                    if (playObject == null || grouped.Contains(tile) || (playObject.MainType != PlayObject.PlayObjectType.Normal && !playObject.IsBoost()))
                    {
                        continue;
                    }

                    List<Tile> group = GetGroup(tile);
                    // Every member, including a lone Normal piece that makes no hint, is marked,
                    // so no tile starts a second group.
                    grouped.AddRange(group);
                    if (group.Count > 1 || playObject.IsBoost())
                    {
                        hints.Add(group);
                    }
                }
            }
            return hints;
        }

        /// <summary>
        /// Clears the tiles (rockets clear their row or column, a cleared Normal piece hits the
        /// obstacles beside it, keys stay), then refills the board and ends the move. Boosts use
        /// no move.
        /// </summary>
        public IEnumerator StartLogic(List<Tile> tiles, bool isBoost)
        {
            CanClick = false;
            if (!isBoost)
            {
                // The move is spent before anything clears, so the out-of-moves test at the end
                // sees the new count.
                MaxMoves--;
            }

            CounterByReferance counter = new CounterByReferance();
            // toClear is a work list that rockets and hit obstacles append to; cleared stops a
            // tile from being counted twice where a row and a column cross.
            List<Tile> toClear = new List<Tile>(tiles);
            List<Tile> cleared = new List<Tile>();
            for (int i = 0; i < toClear.Count; i++)
            {
                Tile tile = toClear[i];
                PlayObject playObject = tile.GetMainObject();
                // Keys are never cleared here, not even by a rocket's row; they leave the board
                // only through CollectKeys.
                if (playObject == null || cleared.Contains(tile) || playObject.MainType == PlayObject.PlayObjectType.MissionKey)
                {
                    continue;
                }
                cleared.Add(tile);

                if (playObject.MainType == PlayObject.PlayObjectType.Horizontal)
                {
                    // The appended tiles are handled later in the same loop, so a Horizontal whose
                    // row holds a Vertical also clears that Vertical's column.
                    toClear.AddRange(Board.instance.GetRowY(tile.GetY(), 0));
                }
                if (playObject.MainType == PlayObject.PlayObjectType.Vertical)
                {
                    toClear.AddRange(Board.instance.GetRowX(tile.GetX(), 0));
                }
                if (playObject.MainType == PlayObject.PlayObjectType.Normal)
                {
                    // Only Normal pieces hit their neighbours, and each obstacle they hit is
                    // cleared whole, like any other tile.
                    foreach (Tile side in tile.GetSideTiles())
                    {
                        if (side.MainObject.IsObstacle())
                        {
                            toClear.Add(side);
                        }
                    }
                }

                if (tile.IsContainJelly())
                {
                    tile.Jelly.SetActive(false);
                    // A jelly layer counts as its own Jelly collection, on top of the piece above
                    // it.
                    LevelObjectives.instance.OnCollected(PlayObject.PlayObjectType.Jelly, default);
                }
                // Every cleared piece counts, rockets and obstacles included, and each earns 10
                // points.
                LevelObjectives.instance.OnCollected(playObject.MainType, playObject.SubType);
                ScoreMade += PieceScore;

                // The Manhattan distance from the first tile in the list sets the wait: a tile 2
                // across and 1 up waits 3 × DistanceDelay, which is 0.12 s by default.
                int distance = Mathf.Abs(tile.GetX() - tiles[0].GetX()) + Mathf.Abs(tile.GetY() - tiles[0].GetY());
                playObject.DestroyPlayObject(counter, distance);
            }
            ShowCounts();

            // Refills until no key stands on the bottom of its column.
            do
            {
                // A destroyed piece becomes None only when its animation ends, so filling earlier
                // would still see the old pieces on the board.
                while (counter.Count > 0)
                {
                    yield return null;
                }
                // After the pieces have fallen, any key now on the lowest tile of its column is
                // collected, and the loop waits and fills again.
                FillBoard(counter);
                while (counter.Count > 0)
                {
                    yield return null;
                }
            }
            while (CollectKeys(counter));
            ShowCounts();

            // A win is checked before moves run out, so winning on the last move still wins.
            if (LevelObjectives.instance.IsAllCompleted())
            {
                if (OnGameOver != null)
                {
                    OnGameOver(true);
                }
                BubbleShooter.GameOverPanel.instnace.SetUp(true, false);
            }
            else if (MaxMoves <= 0)
            {
                // With the bot testing, running out of moves loses at once instead of showing the
                // panel.
                if (BotTester.IsActive())
                {
                    OnGameLose();
                }
                else
                {
                    NoMovesPanel.instance.Show();
                }
            }
            else
            {
                CanClick = true;
                if (OnCanClick != null)
                {
                    OnCanClick();
                }
            }
        }

        /// <summary>
        /// Shows the moves left, the score and each objective's count.
        /// </summary>
        private void ShowCounts()
        {
            MovesText.text = MaxMoves.ToString();
            ScoreText.text = ScoreMade.ToString();
            LevelObjectives.instance.ShowCounts();
        }

        /// <summary>
        /// Each empty tile takes the nearest piece above it (missing tiles are passed, obstacles stop
        /// it); a column open to the top gets new Normal pieces.
        /// </summary>
        private void FillBoard(CounterByReferance counter)
        {
            for (int x = 0; x < Board.MaxBoardCells; x++)
            {
                // Counts the new pieces made in this column, so each one starts one tile higher
                // than the one before.
                int added = 0;
                // Tiles are scanned from y 0 upward, and the search below looks at larger y, so a
                // piece moved down leaves its source empty for a tile higher up to fill.
                for (int y = 0; y < Board.MaxBoardCells; y++)
                {
                    Tile tile = Board.GetTile(x, y, true);
                    if (tile == null || tile.GetMainObject() != null)
                    {
                        continue;
                    }

                    PlayObject above = null;
                    int aboveY = y + 1;
                    // The loop passes missing and empty tiles and steps once more after finding a
                    // piece, so aboveY − 1 is that piece's row: an empty tile at y 2 with a piece
                    // at y 5 falls 3 tiles.
                    for (; aboveY < Board.MaxBoardCells && above == null; aboveY++)
                    {
                        Tile aboveTile = Board.GetTile(x, aboveY, true);
                        above = aboveTile != null ? aboveTile.GetMainObject() : null;
                    }

                    PlayObject piece = tile.MainObject;
                    if (above == null)
                    {
                        piece.SetType(PlayObject.PlayObjectType.Normal, GetRandomColor());
                        // With MaxBoardCells 9 and empty tiles at y 7 and y 8, both new pieces
                        // fall 2 tiles, starting at rows 9 and 10 above the board.
                        piece.StartCoroutine(piece.MoveDown(Board.MaxBoardCells + added - y, counter));
                        added++;
                    }
                    else if (!above.IsObstacle())
                    {
                        // Only type and colour move; each tile keeps its own PlayObject, and
                        // MoveDown draws it sliding in from the old row.
                        piece.SetType(above.MainType, above.SubType);
                        above.SetType(PlayObject.PlayObjectType.None, default);
                        piece.StartCoroutine(piece.MoveDown(aboveY - 1 - y, counter));
                    }
                }
            }
        }

        /// <summary>
        /// Collects the keys standing on the lowest tile of their column.
        /// </summary>
        private bool CollectKeys(CounterByReferance counter)
        {
            bool collected = false;
            for (int x = 0; x < Board.MaxBoardCells; x++)
            {
                for (int y = 0; y < Board.MaxBoardCells; y++)
                {
                    Tile tile = Board.GetTile(x, y, true);
                    if (tile == null)
                    {
                        continue;
                    }

                    PlayObject playObject = tile.GetMainObject();
                    if (playObject != null && playObject.MainType == PlayObject.PlayObjectType.MissionKey)
                    {
                        LevelObjectives.instance.OnCollected(PlayObject.PlayObjectType.MissionKey, default);
                        playObject.DestroyPlayObject(counter);
                        collected = true;
                    }
                    // The break after the first existing tile means only the lowest tile of each
                    // column is checked for a key.
                    break;
                }
            }
            return collected;
        }

        public PlayObject.PlayObjectColor GetRandomColor()
        {
            // The upper bound of Random.Range is excluded for integers, so colours run from 0 to
            // colorsCount − 1.
            return (PlayObject.PlayObjectColor)UnityEngine.Random.Range(0, colorsCount);
        }

        /// <summary>
        /// The colour of a random Normal piece on the board.
        /// </summary>
        public PlayObject.PlayObjectColor GetRandomColorExsiting()
        {
            List<Tile> tiles = Board.instance.GetTilesAllColors();
            // With no Normal piece on the board, the drawn index 0 is out of range.
            return tiles[UnityEngine.Random.Range(0, tiles.Count)].GetMainObject().SubType;
        }

        /// <summary>
        /// The thresholds of the bubble game's star bar, against the level's score.
        /// </summary>
        public int GetStarsCount()
        {
            float precent = (float)ScoreMade / levelScore * 1.15f;
            // A score of 600 against levelScore 1000 gives 0.69 and 2 stars; 3 stars need about
            // 74% of levelScore, since 0.85 / 1.15 ≈ 0.74.
            return precent > .85f ? 3 : precent > .45f ? 2 : precent > .2f ? 1 : 0;
        }

        public void OnMoreMoves(int amount)
        {
            MaxMoves += amount;
            ShowCounts();
            // Input reopens without checking the objectives again.
            CanClick = true;
            if (OnCanClick != null)
            {
                OnCanClick();
            }
        }

        public void OnGameLose()
        {
            if (OnGameOver != null)
            {
                OnGameOver(false);
            }
            BubbleShooter.GameOverPanel.instnace.SetUp(false, false);
        }
    }
}
