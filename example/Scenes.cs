/*
 * Builds the two scenes that the scene manager runs when Program loads them. MainMenu wires a
 * MenuController to its title, panel texts and buttons. Game lays out the block and section
 * prefabs, the start section, the car with its detection points, the camera, the canvas, the two
 * tools with their indicators, and the level generator. Make creates every object at a local
 * position and layer. AddSection and AddBlock turn row strings into blocks, and Set fills private
 * fields by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Builds each scene's objects, components and Inspector values in code, as Unity would load them from
// the scene files. Nothing is drawn.
public static class Scenes
{
    /// <summary>
    /// Reassigned each time Game builds, so after a restart these point at the new scene's objects
    /// that Program's view and the tests read.
    /// </summary>
    public static GameObject car;
    public static GameObject injector;
    public static GameObject disintegrator;
    public static GameObject injectIndicator;

    // Three columns from the section's start, rows y = 2 down to -2: R a red block, G a gray one. The
    // car drives at y = 1 on ground two blocks deep.
    private static readonly (string name, int endY, string rows)[] s_Sections =
    {
        ("Flat", 0, "...|...|RRR|RRR|..."),
        ("Step Up", 1, "...|.RR|RRR|R..|..."),
        ("Step Down", -1, "...|...|R..|RRR|.RR"),
        ("Wall", 0, ".G.|.G.|RRR|RRR|..."),
        ("Gap", 0, "...|...|R.R|R.R|.R."),
    };

    public static void MainMenu()
    {
        MenuController menu = Make("Menu").AddComponent<MenuController>();
        menu.sceneToLoad = "Game";
        Transform main = Make("Main Panel").transform;
        menu.titleText = AddText(main, "Title", "Main Menu");
        menu.startButton = AddButton(main, "Start");
        menu.controlsButton = AddButton(main, "Controls");
        menu.creditsButton = AddButton(main, "Credits");
        menu.quitButton = AddButton(main, "Quit");
        Transform controls = Make("Controls Panel").transform;
        menu.controlsText = AddText(controls, "Controls", "Tab switches injector and disintegrator. A click injects a gray block or disintegrates one.");
        menu.exitControlsButton = AddButton(controls, "Back");
        Transform credits = Make("Credits Panel").transform;
        menu.creditsText = AddText(credits, "Credits", "Made by the project's developers.");
        menu.exitCreditsButton = AddButton(credits, "Back");
    }

    public static void Game()
    {
        // Prefabs are kept under an inactive object, so only their copies take part.
        Transform prefabs = Make("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        GameObject grayBlock = AddBlock(prefabs, "Gray Block", 0, 0);
        // Each template section is built once under Prefabs, and this list keeps the order of
        // s_Sections when handed to the level generator.
        List<Transform> sections = s_Sections.Select(section => AddSection(prefabs, section.name, section.endY, section.rows)).ToList();
        // The start section has no parent, so it is active at the origin. Its five columns put its
        // end point at (5, 0).
        Transform start = AddSection(null, "Start Section", 0, ".....|.....|RRRRR|RRRRR|.....");

        // The car starts at (1, 1), just above the start section's blocks at y = 0 and -1. It is
        // on layer 9, outside the layer-8-only mask given to CarController and Block.
        car = Make("Car", null, 1, 1, 9);
        car.AddComponent<BoxCollider2D>();
        car.AddComponent<Rigidbody2D>();
        CarController controller = car.AddComponent<CarController>();
        // All four points sit half a unit ahead of the car in x, at relative heights 0 and 1 for
        // the wall points and -1 and -2 for the edge points.
        controller.WallDetection = Make("WallDetection", car.transform, .5f, 0);
        controller.WallDetection2 = Make("WallDetection2", car.transform, .5f, 1);
        controller.EdgeDetection = Make("EdgeDetection", car.transform, .5f, -1);
        controller.EdgeDetection2 = Make("EdgeDetection2", car.transform, .5f, -2);
        // Selects layer 8 only, the layer AddBlock puts every block on.
        Set(controller, "m_BlockLayer", (LayerMask)(1 << 8));

        // With the 16 by 9 unit view, a camera at (5, 2) shows x from -3 to 13 at the start.
        GameObject camera = Make("Main Camera", null, 5, 2);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<SidewaysMovement>().Car = car;

        Transform canvas = Make("Canvas").transform;
        controller.stopTimer = AddText(canvas, "Stop Time", "Stop Time: 0s");
        controller.gameOverMenu = Make("Game Over", canvas);
        AddText(controller.gameOverMenu.transform, "Title", "Game Over");

        controller.gameManager = Make("Game Manager");
        IDController tool = controller.gameManager.AddComponent<IDController>();
        injector = AddTool("Injector");
        disintegrator = AddTool("Disintegrator");
        // Inject Indicator starts active and Disintegrate Indicator inactive, so the injector is
        // the tool Program's view reports at first.
        injectIndicator = Make("Inject Indicator");
        GameObject disintegrateIndicator = Make("Disintegrate Indicator");
        disintegrateIndicator.SetActive(false);
        Set(tool, "grayBlock", grayBlock);
        Set(tool, "injector", injector);
        Set(tool, "disintegrator", disintegrator);
        Set(tool, "injectIndicator", injectIndicator);
        // Set looks fields up by exact name, so these strings must match the field names as
        // spelled in the target class.
        Set(tool, "disintIndecator", disintegrateIndicator);

        LevelGenerator level = Make("Level Generator").AddComponent<LevelGenerator>();
        Set(level, "levelSectionStart", start);
        Set(level, "levelSectionList", sections);
        level.MainMenu = "MainMenu";
        AddButton(controller.gameOverMenu.transform, "Restart").onClick.AddListener(level.RestartLevel);
        AddButton(controller.gameOverMenu.transform, "Main Menu").onClick.AddListener(level.QuitGame);
        // Hidden only after its title and both buttons exist. The scene is built before the first
        // frame's Awake, so its children are still inactive then.
        controller.gameOverMenu.SetActive(false);
    }

    /// <summary>
    /// Rows are read top down: row i lands at y = 2 - i, so five rows fill y = 2 to -2. Each
    /// character other than a dot at column x becomes a block at local x: G gives a gray block, and
    /// any other letter gives a red one. The end point goes at x = the first row's length and y =
    /// endY, e.g. (3, 1) for Step Up.
    /// </summary>
    private static Transform AddSection(Transform parent, string name, int endY, string rows)
    {
        Transform section = Make(name, parent).transform;
        string[] row = rows.Split('|');
        Make("EndPosition", section, row[0].Length, endY);
        for (int i = 0; i < row.Length; i++)
        {
            for (int x = 0; x < row[i].Length; x++)
            {
                if (row[i][x] != '.')
                {
                    AddBlock(section, row[i][x] == 'G' ? "Gray Block" : "Red Block", x, 2 - i);
                }
            }
        }
        return section;
    }

    /// <summary>
    /// The tag is also the object's name, and layer 8 puts the block under the blocks' mask.
    /// </summary>
    private static GameObject AddBlock(Transform parent, string tag, int x, int y)
    {
        GameObject gameObject = Make(tag, parent, x, y, 8);
        gameObject.tag = tag;
        gameObject.AddComponent<BoxCollider2D>();
        Block block = gameObject.AddComponent<Block>();
        // Top sits half a unit above the centre and the two detection points half a unit to either
        // side, on the edges of a unit box. Left and Right stay at the centre.
        block.m_Top = Make("Top", gameObject.transform, 0, .5f);
        block.m_LeftDetection = Make("LeftDetection", gameObject.transform, -.5f, 0);
        block.m_RightDetection = Make("RightDetection", gameObject.transform, .5f, 0);
        block.m_Left = Make("Left", gameObject.transform);
        block.m_Right = Make("Right", gameObject.transform);
        Set(block, "m_BlockLayer", (LayerMask)(1 << 8));
        return gameObject;
    }

    // Injector and disintegrator wait above the level and trail the car while idle.
    private static GameObject AddTool(string name)
    {
        // Copies the car field as it is now, so Game must create the car before calling this.
        GameObject tool = Make(name, null, 1, 20);
        tool.AddComponent<SidewaysMovement>().Car = car;
        return tool;
    }

    private static Text AddText(Transform parent, string name, string text)
    {
        Text component = Make(name, parent).AddComponent<Text>();
        component.text = text;
        return component;
    }

    private static Button AddButton(Transform parent, string name) => Make(name, parent).AddComponent<Button>();

    /// <summary>
    /// The parent is set before the position, so x and y are relative to the parent. The GameObject
    /// constructor also adds each new object to Engine.objects.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
    {
        var gameObject = new GameObject(name) { layer = layer };
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    // Private [SerializeField] fields are set the way Unity's serializer sets them.
    private static void Set(object target, string field, object value)
    {
        // Searches only non-public instance fields declared on the target's own type. A name that
        // does not match makes GetField return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
