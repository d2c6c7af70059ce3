/*
 * Drives the game from standard input. Main starts the pet room, then passes each typed line to
 * Run until input ends or the game quits. Run reads the first word as a command. Commands that act
 * on objects find them through Find, then advance one frame; frames, hold, mouse and show only set
 * state or report. Input set here (axes, pressed names, mouse position) lives in the static Input
 * class, and scripts read it during the frames that follow.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part. It builds the scenes, runs the frame loop and turns typed
/// lines into input, clicks and contacts, and prints what a player would see when asked.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start();
        string line;
        // Reading also stops once a script has called Application.Quit, because that sets
        // Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    /// <summary>Loads the pet room and runs its first frame.</summary>
    public static void Start()
    {
        // The invariant culture makes float.Parse take a dot as the decimal mark, and makes
        // printed vectors and numbers use one, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Reset();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // Two frames are needed. LoadScene only records index 0. The first frame builds the room
        // at its end and calls Awake, and the second runs Start and the first Update.
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Finds an active object by name; NAME#2 is the second of that name.</summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        // The suffix counts from one: Pet#2 picks index 1 among the active objects named Pet. A
        // number past the count gives null and so the exception below. A suffix that is not a
        // number throws FormatException. Run turns both into its reply.
        GameObject found = Engine.active.Where(g => g.name == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0);
        return found ?? throw new ArgumentException("no active object named " + name);
    }

    /// <summary>Runs one command; every command but frames, hold, mouse and show runs one frame after it.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        try
        {
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(words[1]));
                    return "";
                case "hold":
                    // An axis keeps its value across frames until it is set again or Engine.Reset
                    // clears it.
                    Input.axes[words[1]] = float.Parse(words[2]);
                    return "";
                case "mouse":
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    return "";
                case "show":
                    return words.Length > 1 ? Show(words[1]) : Show();
                case "key":
                    // Pressed names are cleared near the end of each frame, so a key counts as
                    // down only in the one frame run after this command.
                    Input.pressed.Add(words[1]);
                    break;
                case "click":
                    GameObject button = Find(words[1]);
                    // The button is made the selected object before its listeners run, so a
                    // listener that reads the current selection sees the clicked button.
                    EventSystem.current.SetSelectedGameObject(button);
                    button.GetComponent<Button>().onClick.Invoke();
                    break;
                case "slide":
                    Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2]);
                    break;
                case "send":
                    // With no fourth word, the message is sent with a null argument.
                    Find(words[1]).SendMessage(words[2], words.Length > 3 ? words[3] : null);
                    break;
                case "touch":
                    Physics2D.Touch(Find(words[1]), Find(words[2]));
                    break;
                case "part":
                    Physics2D.Part(Find(words[1]), Find(words[2]));
                    break;
                case "at":
                    GameObject moved = Find(words[1]);
                    // Only x and y come from the command; z is kept.
                    moved.transform.position = new Vector3(float.Parse(words[2]), float.Parse(words[3]), moved.transform.position.z);
                    if (moved.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                    {
                        // Clearing the velocity stops the body carrying its earlier motion from
                        // the new place.
                        body.velocity = Vector2.zero;
                    }
                    break;
                default:
                    return "commands: frames N, key Jump|Mouse0, hold Horizontal -1|0|1, mouse X Y, click BUTTON, slide SLIDER V, send OBJECT MESSAGE [ARG], touch A B, part A B, at OBJECT X Y, show [OBJECT]\n";
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            // Only unknown names, missing words and unparsable numbers become a reply, and then no
            // frame runs. Any other exception leaves Run and ends Main.
            return e.Message + "\n";
        }
        // Every action command falls through to here, so scripts see its effects in exactly one
        // frame.
        Frames(1);
        return "";
    }

    /// <summary>Every active text, and how many of each sprite the camera sees.</summary>
    static string Show()
    {
        // Quit wins over paused, and a time scale of 0 is reported as paused.
        var text = new StringBuilder(Engine.quit ? "quit\n" : Time.timeScale == 0 ? "paused\n" : "");
        foreach (Text label in Engine.active.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != ""))
        {
            text.AppendLine(label.name + ": " + label.text.Replace("\n", " | "));
        }
        Camera cam = Camera.main;
        // Only root objects with a SpriteRenderer somewhere below them count, and only by height.
        // With the camera at y 0 and orthographicSize 5, anything from y -5 to 5 is in view,
        // whatever its x.
        var seen = Engine.active.Where(g => g.transform.parent == null && g.GetComponentInChildren<SpriteRenderer>() != null
            && Math.Abs(g.transform.position.y - cam.transform.position.y) <= cam.orthographicSize);
        // Objects are grouped by name, so three coins print as Coin x3.
        text.AppendLine("in view: " + string.Join(", ", seen.GroupBy(g => g.name).Select(n => n.Key + " x" + n.Count())));
        return text.ToString();
    }

    /// <summary>Each active object of that name, or NAME#k alone: where it is, what it draws and its state.</summary>
    static string Show(string name)
    {
        var text = new StringBuilder();
        // The printed index is the position in this list of same-named active objects, so Pet#2
        // here is the object Find returns for Pet#2.
        var named = Engine.active.Where(g => g.name == name.Split('#')[0]).ToArray();
        // With a #k suffix only that object is shown, and a missing one throws from Find, which
        // Run reports.
        foreach (GameObject g in name.Contains('#') ? new[] { Find(name) } : named)
        {
            Transform t = g.transform;
            text.AppendLine($"{g.name}#{Array.IndexOf(named, g) + 1} at {(Vector2)t.position} scale {t.localScale} turned {t.rotation.zAngle:0.#}"
                + (t is RectTransform rect ? " size " + rect.sizeDelta : ""));
            foreach (SpriteRenderer sr in g.GetComponentsInChildren<SpriteRenderer>())
            {
                text.AppendLine($"  {sr.name}: {sr.sprite?.name ?? "none"} {sr.color}{(sr.enabled ? "" : " hidden")}{(sr.flipX ? " flipped" : "")}");
            }
            foreach (Text label in g.GetComponentsInChildren<Text>())
            {
                text.AppendLine($"  {label.name}: {label.text.Replace("\n", " | ")}");
            }
            if (g.GetComponent<Animator>() is Animator anim)
            {
                text.AppendLine("  animator: " + string.Join(" ", anim.bools.Where(b => b.Value).Select(b => b.Key)) + " " + anim.playing);
            }
            if (g.GetComponent<AudioSource>() is AudioSource audio)
            {
                text.AppendLine($"  audio: {(audio.isPlaying ? audio.clip.name : "silent")}, last once: {audio.lastOneShot?.name}");
            }
            if (g.GetComponent<Rigidbody2D>() is Rigidbody2D body)
            {
                text.AppendLine($"  velocity {body.velocity}{(body.isKinematic ? " kinematic" : "")}");
            }
        }
        // The empty-output case happens only for a bare name that matched nothing.
        return text.Length > 0 ? text.ToString() : "no active object named " + name + "\n";
    }
}
