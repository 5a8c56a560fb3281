/*
 * Runs the level builder scene: it builds a square grid of cells and converts the grid, objectives
 * and rule fields into one level JSON and back. Levels are read or written by the number in the
 * level field. The CreateRaw and BCS switches choose the folder, and BCS wins when both are set.
 * Levels can also be batch-resaved, opened in the game scene, or handed to BotTester for automated
 * runs over a range.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
	public class LevelBuilderHandler : MonoBehaviour {

		public static LevelBuilderHandler instance;

		public RectTransform CellsParent;

		public GameObject prefab;

		public List<LevelBuilderCell> AllCells = new List<LevelBuilderCell>();

        public InputField MovesInputField;

        public InputField ColorsInputField;
        public InputField ScoreInputField;

	    public InputField UserInputField;
        public InputField LevelInputField;

        public InputField WebLevelInputField;

	    /// <summary>
	    /// Switches loading, saving and playing to the bot-completed sorted set; takes precedence
	    /// over CreateRaw.
	    /// </summary>
	    public bool BCS = false;

	    /// <summary>
	    /// Switches loading, saving and playing to the raw folder that the bot reads.
	    /// </summary>
	    public bool CreateRaw = false;
	    public int RawStart = 0;
	    public int RawCount;

	    /// <summary>
	    /// First level and number of levels for StartBotPlay.
	    /// </summary>
	    public int BotLevelStart = 0;
	    public int BotLevelCount;

        private float CellSize;


        private Vector3 WorldSize;

        private string lastScore;

        /// <summary>
        /// Cells are square and sized from the parent's width; for example, an 800-wide parent with
        /// 8 cells per side gives 100 per cell.
        /// </summary>
        public void Create()
	    {
	        var sizeX = Board.MaxBoardCells;
	        var sizeY = Board.MaxBoardCells;

	        WorldSize = CellsParent.sizeDelta;

	        CellSize = WorldSize.x / sizeX;

	        prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(CellSize, CellSize);

	        CreateGrid(sizeX, sizeY);
	    }

	    private void CreateGrid(int sizeX, int sizeY)
	    {

	        // Column-major order, so the cell at (i, j) ends up at index i * sizeY + j in
	        // AllCells.
	        for (int i = 0; i < sizeX; i++)
	        {

	            for (int j = 0; j < sizeY; j++)
	            {
                    AllCells.Add(null);
	                var ob = Instantiate(prefab);
	                ob.transform.SetParent(CellsParent,false);
	                var h = ob.GetComponent<LevelBuilderCell>();

                    h.SetIndexes(i,j);


                    AllCells[AllCells.Count - 1] = h;
                    ob.transform.localPosition = GetBrickFirstPosition(i, j);
                    ob.SetActive(true);
	            }
	        }
	    }


        /// <summary>
        /// Centres the grid on the parent; with CellSize 100 and width 800, x 0 gives -350 and x 7
        /// gives 350.
        /// </summary>
        private Vector3 GetBrickFirstPosition(float x, float y) {
        
        float xx = CellSize * x - WorldSize.x * 0.5f + CellSize * 0.5f;
        float yy = CellSize * y - WorldSize.y * 0.5f + CellSize * 0.5f;

            return new Vector3(xx,yy,0);
        }

        void Awake() {
            instance = this;
            
           Create();
		}

	    /// <summary>
	    /// Each objective is stored under its list index, with flags as "1" or "0" and enums as
	    /// their integer values, all as strings.
	    /// </summary>
	    public static JSONClass ConvertObjectivesToJson()
	    {
	        JSONClass objectives = new JSONClass();

	        var listObj = LevelBuilderObjectives.instance.ObjectivesDataList;

	        for (int i = 0; i < listObj.Count; i++)
	        {
                JSONClass main = new JSONClass();

                main["IsOn"] = listObj[i].IsOn ? "1" : "0";
                main["ObjectiveType"] = ((int)listObj[i].ObjectiveType).ToString();
                main["mainType"] = ((int)listObj[i].mainType).ToString();
                main["subType"] = ((int)listObj[i].subType).ToString();
                main["TotalCount"] = listObj[i].TotalCount.ToString();
                main["TotalTypes"] = listObj[i].TotalTypes.ToString();
                objectives.Add(i.ToString(),main);
	        }

            return objectives;
        }

	    public static List<ObjectiveData> ConvertJsonToObjectives(JSONClass json)
	    {
	        return GameHandler.GetObjectivesDataFromLevelJson(json);
	    }

        /// <summary>
        /// Only position and MainType are written for each cell; SubType is not part of the board
        /// JSON.
        /// </summary>
        public static JSONClass ConvertBoardToTileDataJson() {
            JSONClass board = new JSONClass();

            for (int i = 0; i < instance.AllCells.Count; i++) {
                JSONClass main = new JSONClass();
                main["X"] = instance.AllCells[i].IndexX.ToString();
                main["Y"] = instance.AllCells[i].IndexY.ToString();
                main["M"] = instance.AllCells[i].MainType.ToString();
                board.Add(i.ToString(), main);
            }

            return board;
        }

        /// <summary>
        /// Matches each entry to the cell with the same X and Y and sets MainType directly instead
        /// of through SetMainType, so SubType stays as it was; entries with no matching cell change
        /// nothing.
        /// </summary>
        public static void ConvertJsonToTileData(JSONClass json) {
            for (int i = 0; i < json.Count; i++) {
                int x = int.Parse(json[i]["X"]);
                int y = int.Parse(json[i]["Y"]);
                int type = int.Parse(json[i]["M"]);

                for (int j = 0; j < instance.AllCells.Count; j++) {
                    if (instance.AllCells[j].IndexX == x && instance.AllCells[j].IndexY == y) {
                        instance.AllCells[j].MainType = type;
                        instance.AllCells[j].SetGraphics();
                    }
                }

            }
        }

        /// <summary>
        /// Copies the three rule fields as text; when the score equals the previous call's score,
        /// the level number is logged as an error.
        /// </summary>
        private JSONClass rulesFromUi()
        {
            JSONClass rules = new JSONClass();
            rules["score"] = ScoreInputField.text;
            rules["colors"] = ColorsInputField.text;
            rules["moves"] = MovesInputField.text;

	        if (ScoreInputField.text == lastScore)
	        {
	            Debug.LogError(LevelInputField.text);
	        }

	        lastScore = ScoreInputField.text;

            return rules;
        }

        private void rulesUiFromJson(JSONClass json)
        {
            ScoreInputField.text = json["score"];
            ColorsInputField.text = json["colors"];
            MovesInputField.text = json["moves"];
        }

        /// <summary>
        /// True when at least one objective is switched on.
        /// </summary>
        private bool HaveAnyObjective()
        {
            for (int i = 0; i < LevelBuilderObjectives.instance.ObjectivesDataList.Count; i++)
            {
                if (LevelBuilderObjectives.instance.ObjectivesDataList[i].IsOn)
                {
                    return true;
                }
            }

            return false;
        }

        public void CreateRawLevels()
        {
            StartCoroutine(CreateRawLevelsC());
        }

        /// <summary>
        /// Resaves levels 1 to 203, one per frame: each is loaded, a frame is yielded, then it is
        /// saved. With BCS on, levels are read from sorted and written to sorted/saved.
        /// </summary>
        System.Collections.IEnumerator CreateRawLevelsC()
	    {
	        int l = 1;

	        while (l <= 203)
	        {
	            LevelInputField.text = l.ToString();
	            LoadLevel();
	            yield return null;
	            SaveLevel();
	            l++;
            }
	    }

	    /// <summary>
	    /// A level is never saved without an objective, because random objectives are generated
	    /// until one is on. A level field that is not a number, or is over 10000, saves nothing.
	    /// </summary>
	    public void SaveLevel(int templateIndex = 0)
	    {
            LevelBuilderObjectives.instance.SyncFromUi();
	        
	        
	        while (!HaveAnyObjective())
	        {
	            RandomLevelGenerater.instance.SetRandomObjectives();
                LevelBuilderObjectives.instance.SyncFromUi();
            }

	        int number = 0;
	        try
	        {
	            number = int.Parse(LevelInputField.text);
	        }
	        catch
	        {
	            return;
	        }

            if (number > 10000)
            {
                return;
            }


            string directionPath = Application.dataPath + "/JsonBlockBlast/";

            if (CreateRaw)
	        {
	            directionPath = Application.dataPath + "/BlockBlast/Resources/raw/";
            }

	        if (BCS)
	        {
	            directionPath = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/saved/";
            }

            // Level JSON keys: tm is the template index, board the cells, objs the objectives, and
            // rules the score, colors and moves text.
            JSONClass final = new JSONClass();
	        final["tm"] = templateIndex.ToString();
	        final["board"] = ConvertBoardToTileDataJson();
	        final["objs"] = ConvertObjectivesToJson();

	        final["rules"] = rulesFromUi();

            SaveAndReadFromFile.instance.WritingToFile(number.ToString(), final.ToString(), directionPath);
        }


	    public void LoadLevel()
	    {
	        int number = 0;

	        if (LevelInputField.text.Length > 0)
	        {
	            number = int.Parse(LevelInputField.text);
            }
	        else
	        {
	            return;
	        }

            // The folder choice here differs from SaveLevel only under BCS, which reads from
            // sorted rather than sorted/saved.
            string directionPath = Application.dataPath + "/JsonBlockBlast/";

            if (CreateRaw)
            {
                directionPath = Application.dataPath + "/BlockBlast/Resources/raw/";
            }

            if (BCS) {
                directionPath = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/";
            }

            string res = SaveAndReadFromFile.ReadFile(number, directionPath);

            if (res == "null") {
                return;
            }

            var levelJson = JSON.Parse(res).AsObject;

            ConvertJsonToTileData(levelJson["board"].AsObject);

            rulesUiFromJson(levelJson["rules"].AsObject);

            // The objective list is replaced as a whole, then pushed into the objective UI.
            LevelBuilderObjectives.instance.ObjectivesDataList = ConvertJsonToObjectives(levelJson["objs"].AsObject);
            LevelBuilderObjectives.instance.SyncUiFromList();
	        // Levels numbered above 10000 get their colour-type fields set to 0.
	        if (number > 10000)
	        {
	            LevelBuilderObjectives.instance.CollectColorTypesCount.text = "0";
	            LevelBuilderObjectives.instance.CollectColorTypesInput.text = "0";
            }

	        if (BCS) {
	            // Moves come from the bot's minimum rounded down to an even number by integer
	            // division (for example, 25 / 2 * 2 = 24); the score target is the bot's minimum
	            // score.
	            MovesInputField.text = (int.Parse(levelJson["bd"]["minm"].Value) / 2 * 2).ToString();
	            ScoreInputField.text = levelJson["bd"]["mins"].Value;
	        }
	    }

	    


        /// <summary>
        /// Reads the level from the same folder SaveLevel writes to and hands it to the game scene
        /// through GameHandler.LevelJson.
        /// </summary>
        public void PlayLevel()
        {
            int number = 0;

            if (LevelInputField.text.Length > 0)
            {
                number = int.Parse(LevelInputField.text);
            }
            else
            {
                return;
            }

            string directionPath = Application.dataPath + "/JsonBlockBlast/";

            if (CreateRaw)
            {
                directionPath = Application.dataPath + "/BlockBlast/Resources/raw/";
            }

            if (BCS)
            {
                directionPath = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/saved/";
            }

            
            string res = SaveAndReadFromFile.ReadFile(number, directionPath);

            if (res == "null") {
                return;
            }

            var levelJson = JSON.Parse(res).AsObject;

            GameHandler.LevelJson = levelJson;
            SceneManager.LoadScene("BlockBlastGame");
        }

        /// <summary>
        /// Plays levels from BotLevelStart up to but not including BotLevelStart + BotLevelCount,
        /// each RetryTimes times; for example, start 10 with count 3 plays levels 10, 11 and 12.
        /// </summary>
        public void StartBotPlay()
        {
            BotTester.instance.Activate = true;

            BotTester.instance.CurrentLevel = BotLevelStart;
            BotTester.instance.MaxLevel = BotLevelStart + BotLevelCount;

            BotTester.instance.PlayLevelRaw();
        }

	    /// <summary>
	    /// Applies the chosen type to every selected cell; SetCellSubTypeOnClick does the same for
	    /// the sub type.
	    /// </summary>
	    public void SetCellMainTypeOnClick(int index)
        {
            foreach (LevelBuilderCell c in LevelBuilderInput.instance.SelectedCells)
            {
                c.SetMainType(index);
            }
        }

        public void SetCellSubTypeOnClick(int index)
        {
            foreach (LevelBuilderCell c in LevelBuilderInput.instance.SelectedCells)
            {
                c.SetSubType(index);
            }
        }
	}
}
