/*
 * Runs the game as a text console. The static constructor registers the two scene builders in the
 * scene manager's build list. Main loads the menu and then passes each input line to Command until
 * Application.isPlaying turns false or input ends. Command turns one line into stubbed input, runs
 * frames and returns View's text. View lists the active texts and buttons and, in the Game scene,
 * draws a grid of blocks and the car around the camera.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays Unity's part: loads the scenes, runs the frames, takes one typed command a line and prints what
// a player would see.
public static class Program
{
    private const string Usage = "commands: click NAME | key Tab | mouse X Y | press | wait S\n";

    static Program()
    {
        // The order here is the build index, MainMenu 0 and Game 1, and LoadScene by name looks
        // the index up in this list.
        SceneManager.buildList.Add(("MainMenu", Scenes.MainMenu));
        SceneManager.buildList.Add(("Game", Scenes.Game));
    }

    public static void Main()
    {
        Console.Write(Load("MainMenu"));
        string line;
        // Application.Quit clears isPlaying, so clicking Quit ends the loop before another line is
        // read.
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    public static string Load(string scene)
    {
        // Sets isPlaying again so a run after Quit can play. The scene is only queued here, and
        // the Frame below builds it before sending its first Awake and Start.
        Application.isPlaying = true;
        SceneManager.LoadScene(scene);
        Engine.Frame();
        return View();
    }

    public static string Command(string line)
    {
        // Splits at the first space only, so rest keeps all later words, as the mouse command
        // needs.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : string.Empty;
        int frames = 1;
        // A case whose when-guard fails, such as an unknown key name or a number that does not
        // parse, falls to default and returns the usage text without running a frame.
        switch (words[0])
        {
            case "click":
                // Clicks the first active object of that name that has a Button. If none matches,
                // nothing is invoked, but a frame still runs.
                Engine.objects.Find(o => o.name == rest && o.activeInHierarchy && o.GetComponent<Button>() != null)?.GetComponent<Button>().onClick.Invoke();
                break;
            case "key" when Enum.TryParse(rest, out KeyCode key):
                // Engine.Frame clears the key and the press after the first frame, so they count
                // for one frame only.
                Input.keyDown = key;
                break;
            case "mouse" when rest.Split(' ') is [string x, string y] && float.TryParse(x, out float screenX) && float.TryParse(y, out float screenY):
                Input.mousePosition = new Vector3(screenX, screenY, 0);
                break;
            case "press":
                Input.mouseDown = true;
                break;
            case "wait" when float.TryParse(rest, out float seconds):
                // At 0.02 s a frame, wait 1 runs 50 frames and wait .12 runs 6. wait 0 still runs
                // one.
                frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
                break;
            default:
                return Usage;
        }
        for (int i = 0; i < frames && Application.isPlaying; i++)
        {
            Engine.Frame();
        }
        return View();
    }

    public static string View()
    {
        var view = new StringBuilder($"== {SceneManager.GetActiveScene().name} ==\n");
        var cells = new Dictionary<(int, int), string>();
        foreach (GameObject gameObject in Engine.objects.FindAll(o => o.activeInHierarchy))
        {
            if (gameObject.GetComponent<Text>() is Text text)
            {
                view.Append($"text: {text.text}\n");
            }
            if (gameObject.GetComponent<Button>() != null)
            {
                view.Append($"button: {gameObject.name}\n");
            }
            if (gameObject.GetComponent<Block>() is Block block)
            {
                // A cell shows the tag's first letter between the side pieces, e.g. <R> for a red
                // block with both. Two blocks that round to one cell keep the later one.
                cells[Cell(block.transform.position)] = (block.m_Left.activeSelf ? "<" : " ") + block.tag[0] + (block.m_Right.activeSelf ? ">" : " ");
            }
        }
        if (SceneManager.GetActiveScene().name != "Game")
        {
            return view.ToString();
        }

        Vector3 car = Scenes.car.transform.position;
        GameObject tool = Scenes.injectIndicator.activeSelf ? Scenes.injector : Scenes.disintegrator;
        // Written after the blocks, so the car hides any block in its cell.
        cells[Cell(car)] = " C ";
        view.Append($"car at {car.x:0.##}, {car.y:0.##}\n{tool.name} at {tool.transform.position.x:0.##}, {tool.transform.position.y:0.##}\n");
        // One cell a unit over the camera's 16 by 9 units: C the car, R red, G gray, < and > side pieces.
        (int left, int top) = Cell(Camera.main.transform.position + new Vector3(-8, 4, 0));
        for (int y = top; y > top - 9; y--)
        {
            for (int x = left; x < left + 16; x++)
            {
                view.Append(cells.GetValueOrDefault((x, y), " . "));
            }
            view.Append('\n');
        }
        return view.ToString();
    }

    /// <summary>
    /// Rounds to the nearest cell, halves upward: 1.49 gives 1, 1.5 gives 2 and -0.5 gives 0.
    /// </summary>
    private static (int, int) Cell(Vector3 position) => ((int)Math.Floor(position.x + .5f), (int)Math.Floor(position.y + .5f));
}
