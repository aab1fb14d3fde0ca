/*
 * Drives the game through Program's console commands and checks what the menu, level generator,
 * car, tools and blocks do. Helpers read the scene straight from Engine.objects: Timer, Car and
 * Clones give the stop-time text, the car's position and the cloned section roots. Lay swaps the
 * thirty random sections for named templates, so each layout is known. Point turns a world x into
 * a screen x for the mouse command. All runs share static engine, input and console state, so the
 * assembly attribute runs them one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private static string Timer => Find("Stop Time").GetComponent<UnityEngine.UI.Text>().text;
    private static Vector3 Car => Scenes.car.transform.position;
    private static System.Collections.Generic.List<GameObject> Clones => Engine.objects.FindAll(o => o.name.EndsWith("(Clone)"));

    private static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

    /// <summary>
    /// Compares positions exactly and returns null on a miss.
    /// </summary>
    private static GameObject BlockAt(float x, float y) => Engine.objects.Find(o => o.activeInHierarchy && o.GetComponent<Block>() != null && o.transform.position.x == x && o.transform.position.y == y);

    private static string Pieces(float x, float y)
    {
        // Throws if no active block is at that point.
        Block block = BlockAt(x, y).GetComponent<Block>();
        return (block.m_Left.activeSelf ? "<" : "") + (block.m_Right.activeSelf ? ">" : "");
    }

    // Puts the pointer over world x, then runs the commands.
    private static string Point(float x, params string[] commands)
    {
        // The view maps 50 pixels to a unit, with screen x 400 at the camera, so world x 4 with
        // the camera at x 5 gives 350. The mouse command itself also runs one frame.
        string view = Command($"mouse {400 + (x - Camera.main.transform.position.x) * 50} 0");
        foreach (string command in commands)
        {
            view = Command(command);
        }
        return view;
    }

    private static void WaitWhile(Func<bool> condition)
    {
        while (condition())
        {
            // Each wait 0 is one frame, so the condition is checked after every frame.
            Command("wait 0");
        }
    }

    // Loads Game with these sections in place of its random ones, chained from the start section.
    private static void Lay(params string[] sections)
    {
        Load("Game");
        // Only the cloned roots carry (Clone) in their names; destroying them also removes their
        // blocks, leaving the start section and the prefabs.
        Clones.ForEach(UnityEngine.Object.Destroy);
        Transform end = Find("Start Section").transform.Find("EndPosition");
        foreach (string name in sections)
        {
            // Each clone sits on the previous end point and its own EndPosition becomes the next
            // anchor: Step Up after the start lands at (5, 0) and ends at (8, 1).
            end = UnityEngine.Object.Instantiate(Find(name).transform, end.position, Quaternion.identity).Find("EndPosition");
        }
    }

    [Fact]
    public void MainMenuShowsOnePanelAtATimeAndStartsTheGame()
    {
        Assert.DoesNotContain("Back", Load("MainMenu"));
        Assert.DoesNotContain("Start", Command("click Controls"));
        Assert.Contains("button: Credits", Command("click Back"));
        Assert.DoesNotContain("Quit", Command("click Credits"));
        Assert.Contains("button: Quit", Command("click Back"));
        Assert.StartsWith("== Game ==", Command("click Start"));
    }

    [Fact]
    public void StartWithNoSceneLogsAndStaysAndQuitEndsTheProgram()
    {
        Load("MainMenu");
        Find("Menu").GetComponent<MenuController>().sceneToLoad = string.Empty;
        var error = new StringWriter();
        Console.SetError(error);
        Assert.StartsWith("== MainMenu ==", Command("click Start"));
        Assert.Contains("[sceneToLoad] is not defined!", error.ToString());

        var output = new StringWriter();
        Console.SetOut(output);
        // Main stops after click Quit, so the second line never runs and the controls text is
        // never printed.
        Console.SetIn(new StringReader("click Quit\nclick Controls\n"));
        Main();
        Assert.DoesNotContain("Tab switches", output.ToString());
    }

    [Fact]
    public void EachLoadOfTheGameChainsThirtyRandomSections()
    {
        Load("Game");
        var sections = Clones;
        Assert.Equal(30, sections.Count);
        Assert.True(sections.Exists(s => s.name != sections[0].name));
        Transform end = Find("Start Section").transform.Find("EndPosition");
        foreach (GameObject section in sections)
        {
            Assert.Equal(end.position, section.transform.position);
            end = section.transform.Find("EndPosition");
        }
    }

    [Fact]
    public void CarDrivesClimbsDropsAndStopsAtAWallUntilItIsCut()
    {
        // Step Up raises blocks at x = 6 and 7, y = 1. Step Down starts at (8, 1). Wall starts at
        // (11, 0), putting gray blocks at (12, 1) and (12, 2).
        Lay("Step Up", "Step Down", "Wall");
        Command("wait 1");
        Assert.Equal(1.765f, Car.x, 3);
        WaitWhile(() => Car.y == 1);
        Assert.Equal(new Vector3(5.515f, 2, 0), Car);
        WaitWhile(() => Car.y == 2);
        Assert.Equal(new Vector3(8.515f, 1, 0), Car);
        WaitWhile(() => Timer == "Stop Time: 0s");
        Command("wait .12");
        Assert.Equal("Stop Time: 0.14s", Timer);
        Assert.Equal(11, Car.x, 1);

        // Screen x for 12.2 falls in the wall's gray column. Tab selects the disintegrator before
        // the press.
        Point(12.2f, "key Tab", "press", "wait 0");
        Assert.Equal("Stop Time: 0s", Timer);
        Assert.Equal(new Vector3(11.515f, 2, 0), Car);
    }

    [Fact]
    public void StuckCarEndsTheGameAndTheMenuRestartsOrLeaves()
    {
        // Gap, anchored at (5, 0), has no block at x = 6 for y = 0 or -1, only one at y = -2.
        Lay("Gap");
        GameObject car = Scenes.car;
        // wait 11 runs 550 frames.
        Assert.Contains("button: Restart", Command("wait 11"));
        Assert.Equal("Stop Time: 5s", Timer);
        Assert.False(Find("Game Manager").activeSelf);

        Find("Level Generator").GetComponent<LevelGenerator>().MainMenu = string.Empty;
        Command("click Main Menu");
        Assert.Same(car, Scenes.car);
        Assert.DoesNotContain("Restart", Command("click Restart"));
        Assert.NotSame(car, Scenes.car);
        // Restart builds a fresh Game, which chains thirty random sections again.
        Assert.Equal(30, Clones.Count);

        Lay("Gap");
        Command("wait 11");
        Assert.StartsWith("== MainMenu ==", Command("click Main Menu"));
    }

    [Fact]
    public void ToolSwitchesFollowsThePointerAndChangesGrayBlocksAwayFromTheCar()
    {
        Lay("Flat");
        Point(Car.x + .9f, "press");
        Assert.Null(BlockAt(2, 1));
        Assert.Contains("Injector at 4", Point(4, "press", "press"));
        Assert.Equal(Car.x, Scenes.disintegrator.transform.position.x, 3);
        Assert.Equal("Gray Block", BlockAt(4, 2).tag);
        Assert.Same(Find("Start Section").transform, BlockAt(4, 1).transform.parent);

        Assert.Contains("Disintegrator at 4", Command("key Tab"));
        Assert.True(Scenes.injector.GetComponent<SidewaysMovement>().enabled);
        Command("wait 2.5");
        Point(3.9f, "press");
        Assert.NotNull(BlockAt(4, 2));
        Point(4.2f, "press");
        Assert.Null(BlockAt(4, 2));
        // (6, 0) is a red block of the Flat clone, which starts at x = 5.
        Point(6.2f, "press");
        Assert.NotNull(BlockAt(6, 0));
    }

    [Fact]
    public void BlocksShowSidePiecesOnlyWhenUncoveredBesideAnotherBlock()
    {
        Lay("Flat");
        Command("wait 0");
        // (4, 0) is the start section's last top block, next to Flat's first at x = 5. (4, -1) has
        // a block above it.
        Assert.Equal("<>", Pieces(4, 0));
        Assert.Equal("", Pieces(4, -1));
        Point(3.2f, "press");
        // Two injections at x = 3 and 4 stack gray blocks on row y = 1.
        Point(4.2f, "press", "wait 0");
        Assert.Equal(">", Pieces(3, 1));
        Assert.Equal("<", Pieces(4, 1));
        Assert.Equal("", Pieces(4, 0));
        // Tab switches to the disintegrator, which removes the gray block at (3, 1) and uncovers
        // (3, 0).
        Point(3.2f, "key Tab", "press", "wait 0");
        Assert.Equal("", Pieces(4, 1));
        Assert.Equal("<>", Pieces(3, 0));
    }
}
