// Stand-in for the scene files "BlockBlastBuilder" (the BlockBlast level editor with its bot tester) and "ScreenShots".
using BlockBlast;
using BlockBlast.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void RegisterBuilder()
    {
        SceneManager.Register("BlockBlastBuilder", BlockBlastBuilder);
        SceneManager.Register("ScreenShots", ScreenShots);
    }

    /// <summary>The cell codes LevelBuilderCell draws, one "Main" button each.</summary>
    static readonly int[] EditorCodes = { 0, 1, 7, 8, 9, 10, 11, 12, 13 };

    /// <summary>The editor: the 9x9 cell grid, rule and objective fields, selection box and action buttons.</summary>
    static void BlockBlastBuilder()
    {
        RectTransform canvas = Canvas();
        BlockBlastReferances();
        Add<BotTester>("BotTester", null);
        Add<RandomLevelGenerater>("RandomLevelGenerater", null);

        LevelBuilderHandler handler = Add<LevelBuilderHandler>("LevelBuilderHandler", canvas);
        handler.CellsParent = Rect("Cells", canvas, 630, 630);
        handler.CellsParent.localPosition = new Vector3(0, 200, 0);
        handler.prefab = EditorCell();
        handler.MovesInputField = Field("Moves", canvas, "30");
        handler.ColorsInputField = Field("Colors", canvas, "4");
        handler.ScoreInputField = Field("Score", canvas, "1000");
        handler.UserInputField = Field("User", canvas, "");
        handler.LevelInputField = Field("Level", canvas, "1");
        handler.WebLevelInputField = Field("WebLevel", canvas, "1");
        handler.BotLevelStart = 1;
        handler.BotLevelCount = 1;

        LevelBuilderInput input = Add<LevelBuilderInput>("LevelBuilderInput", canvas);
        input.canvas = canvas;
        input.lines = new Image[4];
        for (int i = 0; i < 4; i++)
            input.lines[i] = Rect("Line" + i, canvas, 5, 5, false).gameObject.AddComponent<Image>();

        LevelBuilderObjectives objectives = Add<LevelBuilderObjectives>("LevelBuilderObjectives", canvas);
        objectives.BringDownTypesInput = Field("BringDownTypes", objectives.transform, "0");
        objectives.BringDownTypesCount = Field("BringDownCount", objectives.transform, "0");
        objectives.CollectColorTypesInput = Field("CollectColorTypes", objectives.transform, "0");
        objectives.CollectColorTypesCount = Field("CollectColorCount", objectives.transform, "0");
        objectives.DestroyIceToggle = Rect("DestroyIce", objectives.transform).gameObject.AddComponent<Toggle>();
        objectives.DestroyIceToggle.isOn = false;
        objectives.DestroyBoxInput = Field("DestroyBox", objectives.transform, "0");

        Btn("Save", canvas, () => handler.SaveLevel());
        Btn("Load", canvas, handler.LoadLevel);
        Btn("Play", canvas, handler.PlayLevel);
        Btn("CreateRaw", canvas, handler.CreateRawLevels);
        Btn("StartBot", canvas, handler.StartBotPlay);
        foreach (int code in EditorCodes)
        {
            int main = code;
            Btn("Main" + main, canvas, () => handler.SetCellMainTypeOnClick(main));
        }
        for (int i = 0; i <= 5; i++)
        {
            int sub = i;
            Btn("Sub" + sub, canvas, () => handler.SetCellSubTypeOnClick(sub));
        }
    }

    /// <summary>The editor cell prefab: main image and button on the cell, front overlay and selection mark.</summary>
    static GameObject EditorCell()
    {
        GameObject cell = EngineHost.Prefab("Cell");
        cell.AddComponent<RectTransform>();
        cell.SetActive(false);
        LevelBuilderCell c = cell.AddComponent<LevelBuilderCell>();
        c.MainType = 1;
        c.main = cell.AddComponent<Image>();
        cell.AddComponent<Button>().onClick.AddListener(c.OnClick);
        c.front = Rect("Front", cell.transform).gameObject.AddComponent<Image>();
        c.SelectedIndicator = Rect("Selected", cell.transform, 100, 100, false).gameObject;
        c.SelectedIndicator.AddComponent<Image>();
        return cell;
    }

    static InputField Field(string name, Transform parent, string text)
    {
        InputField field = Rect(name, parent, 200, 60).gameObject.AddComponent<InputField>();
        field.text = text;
        return field;
    }

    /// <summary>The screenshot maker: six colour sets, caption holders, and tile arrangements with preset pieces.</summary>
    static void ScreenShots()
    {
        RectTransform canvas = Canvas();
        BlockBlastReferances();
        ScreenShotCreator creator = Add<ScreenShotCreator>("ScreenShotCreator", canvas);
        Color[] Set(Color front) => new[] { front, Color.white, Color.black };
        creator.ColorSet1 = Set(Color.red);
        creator.ColorSet2 = Set(Color.blue);
        creator.ColorSet3 = Set(Color.green);
        creator.ColorSet4 = Set(Color.yellow);
        creator.ColorSet5 = Set(new Color(0.6f, 0f, 0.8f));
        creator.ColorSet6 = Set(new Color(1f, 0.5f, 0f));
        creator.ShootingBall = Rect("ShootingBall", canvas, 70, 70).gameObject;
        creator.ShootingBall.AddComponent<Image>().sprite = Art(Color.red);

        creator.TextsParent = Rect("Texts", canvas, 700, 300);
        creator.TextsParent.localPosition = new Vector3(0, 450, 0);
        string[] captions = { "Tap the groups", "Blast the blocks", "Clear the board" };
        for (int i = 0; i < captions.Length; i++)
        {
            Transform holder = Rect("Text" + i, creator.TextsParent, 700, 300, false);
            foreach (string part in new[] { "Afront", "Aback", "Bfront", "Bback" })
                Label(part, holder, part[0] == 'A' ? captions[i] : "every level").gameObject.AddComponent<Outline>();
        }

        creator.SetsParent = Rect("Sets", canvas, 630, 630);
        GameObject tilePrefab = BlockBlastTile(70);
        PlayObject.PlayObjectType[] specials = { PlayObject.PlayObjectType.Box, PlayObject.PlayObjectType.Jelly, PlayObject.PlayObjectType.Horizontal };
        for (int s = 0; s < specials.Length; s++)
        {
            Transform set = Rect("Set" + s, creator.SetsParent, 630, 630, false);
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 5; y++)
                {
                    Tile tile = Object.Instantiate(tilePrefab, set).GetComponent<Tile>();
                    tile.transform.localPosition = new Vector3(x - 2, y - 2, 0) * 70;
                    tile.tileData = new TileData { X = x, Y = y, Exist = true, MainPlayObject = (x + y) % 3 == 0 ? specials[s] : PlayObject.PlayObjectType.Normal };
                }
        }
    }
}
