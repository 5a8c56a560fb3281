/*
 * Plays a range of raw levels automatically to gather move and score statistics, and holds editor
 * tools that reorganise level files on disk. PlayLevelRaw puts a level's JSON into GameHandler and
 * reloads the game scene. LevelStarted speeds the game up and hooks its click and game-over
 * events, and OnCanClick picks each move through PlayMove. OnGameOver unhooks the events, records
 * the play, and either replays the level or moves on. After RetryTimes plays, the min, max and
 * average figures are written into a copy of that level's JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace BlockBlast
{
	public class BotTester : MonoBehaviour
	{
	    /// <summary>
	    /// Plays of each level; OnFinishPlayLevelWithRetry averages the totals over them.
	    /// </summary>
	    private const int RetryTimes = 10;
		/// <summary>
		/// Set in Awake; IsActive and the level builder reach the bot through it.
		/// </summary>
		public static BotTester instance;

	    /// <summary>
	    /// CurrentLevel is the level being played; the run stops once it reaches MaxLevel, so
	    /// MaxLevel itself is never played.
	    /// </summary>
	    public int CurrentLevel;
	    public int MaxLevel;
	    
	    /// <summary>
	    /// Set on the first game-over of a play so that later game-over or click events from that
	    /// play are ignored until LevelStarted clears it.
	    /// </summary>
	    private bool finish = false;
	    
	    public bool Activate;

	    /// <summary>
	    /// Moves chosen during the current play; LevelStarted resets it.
	    /// </summary>
	    private int MovesUsed;

	    /// <summary>
	    /// The Min, Max and Total fields accumulate over the plays of one level and are reset after
	    /// that level's figures are saved; the minimums start at large values so the first play
	    /// sets them.
	    /// </summary>
	    private int MinMoves;
	    private int MaxMoves = 0;
	    private int TotalMoves = 0;

	    private int MinScore;
	    private int MaxScore = 0;
	    private int TotalScore = 0;

	    /// <summary>
	    /// Plays still left for CurrentLevel, counting down from RetryTimes.
	    /// </summary>
	    private int Retry;

	    /// <summary>
	    /// Inspector switches polled by Update; each runs its tool once and is turned off again.
	    /// </summary>
	    public bool moveLevels = false;
	    public bool sortLevels = false;
	    public bool sortSavedLevels = false;
	    public bool randomMissles = false;

		private void Awake() {
			instance = this;
			// Kept across scene loads because each play reloads the game scene, and the counters
			// must survive it.
			DontDestroyOnLoad(gameObject);
			Retry = RetryTimes;
			MinMoves = 10000;
			MaxMoves = 0;
			MinScore = 10000000;
			MaxScore = 0;
		}

	    public static bool IsActive()
	    {
	        return instance != null && instance.Activate;
	    }

	    /// <summary>
	    /// Returns at once unless the bot is active; otherwise prepares the newly loaded game for
	    /// unattended play.
	    /// </summary>
	    public void LevelStarted()
	    {
	        if (!Activate)
	        {
	            return;
	        }

	        // Speeds the game up and removes movement delays so plays finish quickly.
	        Time.timeScale = 99;
	        GameHandler.instance.MoveDownSpeed = 0;
	        GameHandler.instance.DistanceDelay = 0;
	        finish = false;
	        // GameHandler comes with the reloaded scene, so the handlers are attached to each new
	        // instance; OnGameOver detaches them again.
	        GameHandler.instance.OnCanClick += OnCanClick;
	        GameHandler.instance.OnGameOver += OnGameOver;
	        MovesUsed = 0;
	    }

	    private void OnCanClick()
	    {
	        if (finish)
	        {
	            return;
	        }
	        
	        // Caps the level's move allowance at 50 before every bot move.
	        if (GameHandler.instance.MaxMoves > 50)
	        {
	            GameHandler.instance.MaxMoves = 50;
	        }

	        PlayMove();
	    }

	    /// <summary>
	    /// Picks one hint group and starts GameHandler's logic on it. A group touching an
	    /// unfinished objective wins unless a multi-tile boost is available; otherwise coin flips
	    /// choose between a boost and an ordinary group.
	    /// </summary>
	    private void PlayMove() {
	        var allHints = GameHandler.instance.GetAllHints();
	        MovesUsed++;
	        // Bubble sort, largest group first, so allHints[0] is the biggest group; for example,
	        // sizes 2, 5, 3 become 5, 3, 2.
	        if (allHints.Count > 1) {//sort
	            bool donzo = true;
	            while (donzo) {
	                donzo = false;
	                for (int x = allHints.Count - 1; x >= 1; x--) {
	                    var t = allHints[x];
	                    var prev = allHints[x - 1];
	                    if (t.Count > prev.Count) {
	                        allHints[x - 1] = t;
	                        allHints[x] = prev;
	                        donzo = true;
	                    }
	                }
	            }
	        }
	        List<PlayObject.PlayObjectColor> Colors = new List<PlayObject.PlayObjectColor>();
	        bool haveIce = false;
	        bool haveKey = false;
	        bool haveBox = false;
	        bool haveIceBlock = false;
	        // Only incomplete objectives steer the choice: collect-colour objectives add their
	        // colour, and the other kinds set a flag.
	        for (int i = LevelObjectives.instance.AnalizedObjectives.Count -1; i >= 0; i--) {
	            var obj = LevelObjectives.instance.AnalizedObjectives[i];
	            if (obj.IsCompleted()) {
	                continue;
	            }
	            if (obj.ObjectiveType == GameHandler.LevelObjective.CollectColor) {
	                Colors.Add(obj.SubType);
	            }
	            if (obj.ObjectiveType == GameHandler.LevelObjective.ClearIce) {
	                haveIce = true;
	            }
	            if (obj.ObjectiveType == GameHandler.LevelObjective.CollectJelly) {
	                haveKey = true;
	            }
	            if (obj.ObjectiveType == GameHandler.LevelObjective.CollectBox) {
	                haveBox = true;
                }
                if (obj.ObjectiveType == GameHandler.LevelObjective.CollectIce) {
	                haveIceBlock = true;
	            }
	        }
	        List<Tile> ifAnyHaveColor = null;
	        List<Tile> ifAnyHaveIce = null;
	        List<Tile> ifAnyHaveKey = null;
	        List<Tile> ifAnyHaveBox = null;
	        List<Tile> ifAnyIceBlock = null;
	        List<List<Tile>> all = new List<List<Tile>>();
	        // For each objective kind, keeps only the first matching hint, which is the largest
	        // because of the sort; boost groups, judged by their first tile, are also gathered
	        // into all.
	        for (int i = 0; i < allHints.Count; i++) {
	            if (allHints[i][0].GetMainObject().IsBoost()) {
	                all.Add(allHints[i]);
	            }
	            for (int j = 0; j < allHints[i].Count; j++) {
	                if (haveIce && ifAnyHaveIce == null && allHints[i][j].IsUnderKey()) {
	                    ifAnyHaveIce = allHints[i];
	                }
	                if (Colors.Count > 0 && ifAnyHaveColor == null && allHints[i][j].GetMainObject() != null && Colors.Contains(allHints[i][j].GetMainObject().SubType)) {
	                    ifAnyHaveColor = allHints[i];
	                }
	                if (haveKey && ifAnyHaveKey == null && allHints[i][j].IsContainJelly()) {
	                    ifAnyHaveKey = allHints[i];
	                }
	                if (haveBox && ifAnyHaveBox == null && allHints[i][j].IsNextToBox()) {
	                    ifAnyHaveBox = allHints[i];
	                }

	                if (haveIceBlock && ifAnyIceBlock == null && allHints[i][j].IsNextToIce()) {
	                    ifAnyIceBlock = allHints[i];
	                }
	            }
	        }

	        List<List<Tile>> TargetedSelections = new List<List<Tile>>();
	        if (ifAnyHaveColor != null) {
	            TargetedSelections.Add(ifAnyHaveColor);
	        }
	        if (ifAnyHaveIce != null) {
	            TargetedSelections.Add(ifAnyHaveIce);
	        }
	        if (ifAnyHaveKey != null) {
	            TargetedSelections.Add(ifAnyHaveKey);
	        }
	        if (ifAnyHaveBox != null) {
	            TargetedSelections.Add(ifAnyHaveBox);
	        }
	        if (ifAnyIceBlock != null) {
	            TargetedSelections.Add(ifAnyIceBlock);
	        }

	        // The same descending sort for boost groups, so all[0] is the largest boost group.
	        if (all.Count > 1) {
	            //sorta
	            bool doRepeat = true;
	            while (doRepeat)
	            {
	                doRepeat = false;
	                for (int i = all.Count - 1; i >= 1; i--)
	                {
	                    var x = all[i];
	                    var prev = all[i - 1];
	                    if (x.Count > prev.Count)
	                    {
	                        all[i - 1] = x;
	                        all[i] = prev;
	                        doRepeat = true;
	                    }
	                }
	            }
	        }

	        List<Tile> targetedSelectionFound = null;

	        // When several objective kinds matched, one of their groups is taken at random.
	        if (TargetedSelections.Count > 0)
	        {
	            int r2 = UnityEngine.Random.Range(0, TargetedSelections.Count);
	            targetedSelectionFound = TargetedSelections[r2];
	        }



	        bool chooseBoost = false;
	        List<Tile> randomPiece = null;
	        if (all.Count > 0) {
	            // A boost is chosen on a coin flip, and always when the largest boost group has
	            // more than one tile; in that forced case the objective target is dropped. For
	            // example, boost sizes 3, 1 force all[0] to be played.
	            chooseBoost = UnityEngine.Random.Range(0, 2) == 0 || all[0].Count > 1;
	            if (all[0].Count > 1 && chooseBoost) {
	                targetedSelectionFound = null;
	            }
	        }

	        if (chooseBoost) {
	            
	            int r2 = UnityEngine.Random.Range(0, all.Count);
	            // A multi-tile boost group takes precedence; otherwise any single-tile boost is
	            // picked at random.
	            randomPiece = (all[0].Count > 1) ? all[0] : all[r2];
	        }
	        else {
	            // Half the time this takes the largest group; otherwise it takes a random one,
	            // which may still be the largest.
	            int r2 = UnityEngine.Random.Range(0, allHints.Count);
	            bool t = UnityEngine.Random.Range(0, 2) == 0;
	            randomPiece = t ? allHints[0] : allHints[r2];
	        }

	        // A surviving objective target overrides whichever group was picked above.
	        if (targetedSelectionFound != null)
	        {
	            randomPiece = targetedSelectionFound;
	        }

	        if (randomPiece != null) {
	            GameHandler.instance.StartCoroutine(GameHandler.instance.StartLogic(randomPiece, false));
	        }
	        else {
	            Debug.Log("bot selection is null");
	        }
	    }

	    /// <summary>
	    /// Handles the end of one play; finish guards against a second call for the same play.
	    /// </summary>
	    private void OnGameOver(bool win)
	    {
	        if (finish)
	        {
	            return;
	        }

	        finish = true;

	        // Unsubscribed before the next scene load so the old GameHandler no longer calls into
	        // the bot.
	        GameHandler.instance.OnCanClick -= OnCanClick;
	        GameHandler.instance.OnGameOver -= OnGameOver;

	        CalculateDataOnEnd(CurrentLevel);

	        // After RetryTimes plays of a level, its figures are saved and CurrentLevel advances;
	        // before that, the same level is loaded again. For example, start 5 with MaxLevel 7
	        // plays level 5 ten times, then level 6 ten times, then stops.
	        Retry--;
	        if (Retry == 0)
	        {
	            // Runs before the increment so the data goes to the level just played.
	            OnFinishPlayLevelWithRetry();

	            CurrentLevel++;
	        }

	        if (CurrentLevel < MaxLevel)
	        {
	            PlayLevelRaw();
	        }
	        else
	        {
	            Debug.Log("bot finish");
	        }
	    }

	    /// <summary>
	    /// Reads level CurrentLevel from the raw folder and loads the game scene with it; a "null"
	    /// string from ReadFile means no file, and then nothing loads, so the run stops there.
	    /// </summary>
	    public void PlayLevelRaw()
	    {

            int level = CurrentLevel;
            string directionPath = Application.dataPath + "/BlockBlast/Resources/raw/";

            string res = SaveAndReadFromFile.ReadFile(level, directionPath);

            if (res == "null")
            {
                return;
            }

            var levelJson = JSON.Parse(res).AsObject;

            GameHandler.LevelJson = levelJson;
            GameHandler.LevelNumber = level;
            SceneManager.LoadScene("BlockBlastGame");
        }

	    /// <summary>
	    /// Folds one play's move count and GameHandler's ScoreMade into the per-level min, max and
	    /// totals.
	    /// </summary>
	    private void CalculateDataOnEnd(int level)
	    {
            MaxMoves = (MovesUsed > MaxMoves) ? MovesUsed : MaxMoves;
            MinMoves = (MovesUsed < MinMoves) ? MovesUsed : MinMoves;
            TotalMoves += MovesUsed;

            int score = GameHandler.instance.ScoreMade;

            MaxScore = (score > MaxScore) ? score : MaxScore;
            MinScore = (score < MinScore) ? score : MinScore;
            TotalScore += score;
        }

        /// <summary>
        /// Integer totals become floats before averaging, e.g. total moves 253 over 10 plays = 25.3,
        /// cast to 25.
        /// </summary>
        private void OnFinishPlayLevelWithRetry()
	    {
            int averageMoves = (int)(TotalMoves / (float)RetryTimes);
            int averageScore = (int)(TotalScore / (float)RetryTimes);

            Debug.Log("level "+CurrentLevel+" min " + MinMoves + " max " + MaxMoves + " avrg " + averageMoves + " - " + "min " + MinScore + " max " + MaxScore + " avrg " + averageScore);

            AddBotData(MinScore, MaxScore, averageScore, MinMoves, MaxMoves, averageMoves);

            // Resets the accumulators for the next level; the minimums go back to large starting
            // values.
            MinScore = 100000000;
            MaxScore = 0;
            TotalScore = 0;
            
            MinMoves = 10000;
            MaxMoves = 0;
            TotalMoves = 0;

            Retry = RetryTimes;
        }

	    /// <summary>
	    /// Rereads the raw JSON for CurrentLevel, adds a bd object holding the six figures as
	    /// strings (minm, maxm, avm for moves; mins, maxs, avs for score), and writes it under the
	    /// same number to the processed folder. The raw file is left unchanged.
	    /// </summary>
	    public void AddBotData(int minscore, int maxscore, int avragescore, int minmoves, int maxmoves, int avragemoves)
	    {

            int level = CurrentLevel;
            string directionPath = Application.dataPath + "/BlockBlast/Resources/raw/";

            string res = SaveAndReadFromFile.ReadFile(level, directionPath);

            if (res == "null")
            {
                return;
            }

            var levelJson = JSON.Parse(res).AsObject;

            JSONClass botData = new JSONClass();

            botData["minm"] = minmoves.ToString();
            botData["maxm"] = maxmoves.ToString();
            botData["avm"] = avragemoves.ToString();

            botData["mins"] = minscore.ToString();
            botData["maxs"] = maxscore.ToString();
            botData["avs"] = avragescore.ToString();

            levelJson["bd"] = botData;
            
            string directionPathToSave = Application.dataPath + "/BlockBlast/Resources/prosseced/";
            SaveAndReadFromFile.instance.WritingToFile(level.ToString(), levelJson.ToString(), directionPathToSave);
        }

	    /// <summary>
	    /// Polling here lets each tool be started from the inspector while the game runs.
	    /// </summary>
	    public void Update()
	    {
	        if (moveLevels)
	        {
	            moveLevels = false;
	            CopyWonLevels();
	        }

	        if (sortLevels)
	        {
	            sortLevels = false;
	            SortLevels();
	        }

	        if (sortSavedLevels)
	        {
	            sortSavedLevels = false;
	            SortSavedLevels();
	        }

	        if (randomMissles)
	        {
	            randomMissles = false;
	            RandomMissles();
	        }
	    }

	    /// <summary>
	    /// Turns about one in four Normal pieces on the board into Horizontal or Vertical pieces,
	    /// split evenly between the two.
	    /// </summary>
	    public void RandomMissles()
	    {
	        for (int i = 0; i < Board.MaxBoardCells; i++)
	        {
	            for (int j = 0; j < Board.MaxBoardCells; j++)
	            {
	                Tile tile = Board.instance.BoardTiles[i][j];
	                if (tile.GetMainObject() != null && tile.GetMainObject().MainType == PlayObject.PlayObjectType.Normal)
	                {
	                    if (UnityEngine.Random.Range(0, 4) == 0)
	                    {
	                        if (UnityEngine.Random.Range(0, 2) == 0)
	                        {
	                            tile.GetMainObject().ChangeType(PlayObject.PlayObjectType.Horizontal, new CounterByReferance());
	                        }
	                        else
	                        {
	                            tile.GetMainObject().ChangeType(PlayObject.PlayObjectType.Vertical, new CounterByReferance());
	                        }
	                    }
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Copies level numbers 0 to 1999 from the processed folder to botcompleted, under the same
	    /// number, when the bot's minimum moves lie strictly between 12 and 45: 12 is dropped, 13
	    /// and 44 are kept, and 45 is dropped. Missing numbers are skipped. Each file found must
	    /// hold bd.minm as an integer string.
	    /// </summary>
	    public void CopyWonLevels()
	    {
	        for (int level = 0; level < 2000; level++)
	        {
	            string directionPath = Application.dataPath + "/BlockBlast/Resources/prosseced/";

	            string res = SaveAndReadFromFile.ReadFile(level, directionPath);

	            if (res == "null")
	            {
	                continue;
	            }

	            var levelJson = JSON.Parse(res).AsObject;

	            var MovesDone = int.Parse((string)levelJson["bd"]["minm"]);

	            bool shouldKeep = MovesDone < 45 && MovesDone > 12;

	            if (shouldKeep)
	            {
	                string directionPathToSave = Application.dataPath + "/BlockBlast/Resources/botcompleted/";
	                SaveAndReadFromFile.instance.WritingToFile(level.ToString(), levelJson.ToString(), directionPathToSave);
                }
            }
	    }

	    /// <summary>
	    /// Renumbers the botcompleted files consecutively from 1 into its sorted subfolder, keeping
	    /// their order; for example, files 3, 7 and 20 become 1, 2 and 3.
	    /// </summary>
	    public void SortLevels()
	    {
	        int indexer = 1;

	        for (int level = 0; level < 2000; level++)
	        {
	            string directionPath = Application.dataPath + "/BlockBlast/Resources/botcompleted/";

	            string res = SaveAndReadFromFile.ReadFile(level, directionPath);

	            if (res == "null")
	            {
	                continue;
	            }

	            var levelJson = JSON.Parse(res).AsObject;

	            string directionPathToSave = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/";
	            SaveAndReadFromFile.instance.WritingToFile(indexer.ToString(), levelJson.ToString(), directionPathToSave);
	            indexer++;
            }
	    }

	    /// <summary>
	    /// Gathers levels 0 to 499 from each of five review folders, then writes them in random
	    /// order to the sort folder, numbered from 31 upward.
	    /// </summary>
	    public void SortSavedLevels()
	    {
	        List<JSONClass> levels = new List<JSONClass>();

	        for (int i = 1; i <= 5; i++)
	        {

	            for (int level = 0; level < 500; level++)
	            {
	                string directionPath = Application.dataPath + "/BlockBlast/Resources/readyforreview/aaa" + i + "/";

	                string res = SaveAndReadFromFile.ReadFile(level, directionPath);

	                if (res == "null")
	                {
	                    continue;
	                }

	                var levelJson = JSON.Parse(res).AsObject;
	                levels.Add(levelJson);
                }
	        }

	        int count = 31;

	        while (levels.Count > 0)
	        {
	            // Picking and removing a random entry on each pass shuffles the list, and each
	            // level is written exactly once.
	            int r = UnityEngine.Random.Range(0, levels.Count);

	            var lev = levels[r];

	            levels.RemoveAt(r);

	            string directionPathToSave = Application.dataPath + "/BlockBlast/Resources/readyforreview/sort/";
	            SaveAndReadFromFile.instance.WritingToFile(count.ToString(), lev.ToString(), directionPathToSave);

	            count++;
            }
	    }

    }
}
