// The start: does the engine's part for the game. It loads "Main Menu", hands the player's typed
// clicks and drags to the scripts, runs the frames until nothing is pending and prints the screen.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
    private int errorsShown;

    /// <summary>A seed makes the shuffles repeatable.</summary>
    public Game(int? seed = null)
    {
        Host.Reset();
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Scenes.Register();
        SceneManager.LoadScene("Main Menu");
        Host.RunUntilIdle();
    }

    static void Main(string[] args)
    {
        Game game = new Game(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        Console.Write(game.Screen());
        string line;
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            string refused = game.Do(line.Trim());
            if (refused != null) Console.WriteLine(refused);
            Console.Write(game.Screen());
        }
        if (Host.HasQuit) Console.WriteLine("The game has quit.");
    }

    /// <summary>
    /// "click PATH" or "drag PATH onto PATH", a path being an object's name or the end of its path;
    /// then the time runs until nothing is pending. Returns why the command was refused, or null.
    /// </summary>
    public string Do(string command)
    {
        string refused;
        if (command.StartsWith("click ")) refused = Click(command.Substring(6).Trim());
        else if (command.StartsWith("drag ") && command.Contains(" onto "))
        {
            string[] parts = command.Substring(5).Split(" onto ");
            refused = Drag(parts[0].Trim(), parts[1].Trim());
        }
        else refused = "unknown command: try \"click PATH\" or \"drag PATH onto PATH\"";
        Host.RunUntilIdle();
        return refused;
    }

    /// <summary>The frontmost (last drawn) object on screen at that path.</summary>
    public GameObject Find(string path, Func<GameObject, bool> fits = null) =>
        All().LastOrDefault(g => (Path(g) == path || Path(g).EndsWith("/" + path)) && OnScreen(g) && (fits == null || fits(g)));

    string Click(string path)
    {
        GameObject go = Find(path, g => g.GetComponent<Button>() != null && g.GetComponent<Button>().interactable);
        if (go == null) return "refused: no button \"" + path + "\" that can be clicked on screen";
        go.GetComponent<Button>().onClick.Invoke();
        return null;
    }

    /// <summary>Picks the object up, moves it by the distance to the other object, and drops it.</summary>
    string Drag(string path, string ontoPath)
    {
        GameObject go = Find(path, g => g.GetComponent<IBeginDragHandler>() != null);
        GameObject onto = Find(ontoPath);
        if (go == null) return "refused: nothing \"" + path + "\" to drag on screen";
        if (onto == null) return "refused: no \"" + ontoPath + "\" on screen";
        PointerEventData data = new PointerEventData();
        Host.Guard(() => go.GetComponent<IBeginDragHandler>().OnBeginDrag(data));
        Vector3 distance = onto.transform.position - go.transform.position;
        data.delta = new Vector2(distance.x, distance.y);
        Host.Guard(() => go.GetComponent<IDragHandler>().OnDrag(data));
        Host.Guard(() => go.GetComponent<IEndDragHandler>().OnEndDrag(data));
        return null;
    }

    /// <summary>Each active object on screen that shows something, then the music volume and the buzzes.</summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder("== " + Host.SceneName + " ==\n");
        foreach (GameObject g in All().Where(OnScreen))
        {
            string shows = "";
            Text text = g.GetComponent<Text>();
            Image image = g.GetComponent<Image>();
            Button button = g.GetComponent<Button>();
            if (text != null && text.text != "") shows += " \"" + text.text + "\"";
            if (image != null && image.sprite != null) shows += " [" + image.sprite.name + "]";
            else if (image != null && image.color.a > 0) shows += " [" + image.color + "]";
            if (button != null) shows += button.interactable ? " (button)" : " (button, off)";
            if (shows != "") screen.Append(Path(g) + ":" + shows + "\n");
        }
        AudioSource music = Host.Roots().Select(g => g.GetComponent<AudioSource>()).FirstOrDefault(a => a != null);
        screen.Append($"music {music?.volume ?? 0:0.##}, buzzes {Vibration.buzzes.Count}\n");
        for (; errorsShown < Host.errors.Count; errorsShown++) screen.Append("console: " + Host.errors[errorsShown].Message + "\n");
        return screen.ToString();
    }

    /// <summary>Every object in the scene, parents before children, in drawing order.</summary>
    static GameObject[] All() => Host.Roots().SelectMany(Tree).ToArray();

    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject g)
    {
        yield return g;
        for (int i = 0; i < g.transform.childCount; i++)
        {
            foreach (GameObject child in Tree(g.transform.GetChild(i).gameObject)) yield return child;
        }
    }

    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    static bool OnScreen(GameObject g) =>
        g.activeInHierarchy && Math.Abs(g.transform.position.x) < 1000 && Math.Abs(g.transform.position.y) < 600;
}
