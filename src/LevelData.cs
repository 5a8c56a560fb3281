/*
 * Holds a level's three score thresholds and move limits and converts them, with every
 * level-builder grid cell's type, to and from a JSON object. Save writes it to a file under
 * Resources/Json named by Level or passes the text to the web request component, following the
 * builder's FromWeb flag, and Load reads from the same side.
 */
using SimpleJSON;
using BubbleShooter;
using UnityEngine;


public class LevelData
{
    public int Level;
    public int ScoreThree;
    public int ScoreTwo;
    public int ScoreOne;
    public JSONClass Json;
    public int MovesMax = 100;
    public int MovesMin = 100;

    public LevelData()
    {

    }

    public void Save()
    {
        Json = new JSONClass();
        Json["s3"] = ScoreThree.ToString();
        Json["s2"] = ScoreTwo.ToString();
        Json["s1"] = ScoreOne.ToString();
        Json["mmax"] = MovesMax.ToString();
        Json["mmin"] = MovesMin.ToString();
        foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
        {
            if (cell != null)
            {
                // Cells are keyed by column, then row, so a cell at X=3, Y=5 with main type 2 and
                // sub type 0 is stored as g/3/5 = "2-0".
                Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()] = cell.MainType + "-" + cell.SubType;
            }
        }

        if (!LevelBuilderHandler.instance.FromWeb)
        {
            SaveAndReadFromFile.instance.WritingToFile(Level.ToString(), Json.ToString(), Application.dataPath + "/Resources/Json/");
        }
        else
        {
            WebLevelsRequest.instance.SaveLevel(Json.ToString());
        }

    }

    public void Load(int level, bool isEditor)
    {
        if (!LevelBuilderHandler.instance.FromWeb)
        {

            string data = SaveAndReadFromFile.ReadFile(Level, Application.dataPath + "/Resources/Json/");
            LoadWithString(data);
        }
        else
        {
            WebLevelsRequest.instance.LoadLevel(level);
        }
    }

    public void LoadWithString(string data)
    {
        // The literal text "null" is rejected, and every field and cell keeps its current value.
        if (data == "null")
        {
            Debug.LogError( " null level");
            return;
        }
        Json = JSON.Parse(data).AsObject;

        ScoreThree = int.Parse(Json["s3"].Value);
        ScoreTwo = int.Parse(Json["s2"].Value);
        ScoreOne = int.Parse(Json["s1"].Value);
        MovesMax = int.Parse(Json["mmax"].Value);
        MovesMin = int.Parse(Json["mmin"].Value);

        foreach (LevelBuilderGridCell cell in LevelBuilderGrid.instance.AllCells)
        {
            if (cell != null)
            {
                // Splits the "main-sub" string that Save wrote, so each non-null cell in the
                // current grid needs an entry holding two integers joined by a hyphen.
                int mainType = int.Parse(Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()].Value.Split('-')[0]);
                int subType = int.Parse(Json["g"][cell.IndexX.ToString()][cell.IndexY.ToString()].Value.Split('-')[1]);

                cell.SetMainType(mainType);
                cell.SetSubType(subType);
            }
        }
    }
}
