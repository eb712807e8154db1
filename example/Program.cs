// The console host: it plays Unity's part for the game's scripts. It registers the scenes, loads
// the first one, runs the frames and turns typed commands into taps, drags and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
    public const string PrefsFile = "PlayerPrefs.txt";

    static readonly Dictionary<string, Vector2> knobs = new Dictionary<string, Vector2>();

    public static void Main(string[] args)
    {
        PlayerPrefs.FilePath = PrefsFile;
        PlayerPrefs.Load();
        Scenes.Register();
        Runner.LoadScene(args.Length > 0 ? args[0] : "Menu");
        Runner.Step();

        string line;
        bool running = true;
        while (running && !Runner.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                running = Execute(line);
            }
            catch (Exception exception) when (exception is IndexOutOfRangeException || exception is FormatException || exception is ArgumentException)
            {
                Console.WriteLine("Not understood: " + line.Trim());
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs one typed command and the frame after it. Returns false on quit.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "tap":
                Tap(words[1]);
                break;
            case "drag":
                Drag(words[1], Number(words[2]), Number(words[3]));
                break;
            case "release":
                Release(words[1]);
                break;
            case "key":
                // The frame that presses the key, then the one that releases it.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Runner.Step();
                break;
            case "wait":
                Runner.Run(Number(words[1]));
                return !Runner.QuitRequested;
            case "show":
                Show(words[1], words.Length > 2 ? words[2] : null);
                return true;
            case "quit":
                return false;
            default:
                Console.WriteLine("Commands: tap NAME | drag NAME X Y | release NAME | key KEY | wait SECONDS | show NAME [MEMBER] | quit");
                return true;
        }
        Runner.Step();
        return !Runner.QuitRequested;
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The object of that name in the scene, an active one first.
    /// </summary>
    public static GameObject Find(string name)
    {
        return Object.FindObjectsOfType<Transform>(true).Select(x => x.gameObject).Where(x => x.name == name).OrderByDescending(x => x.activeInHierarchy).FirstOrDefault();
    }

    static GameObject Touchable(string name)
    {
        GameObject target = Find(name);
        if (target == null || !target.activeInHierarchy)
        {
            Console.WriteLine(name + " is not on the screen");
            return null;
        }
        return target;
    }

    /// <summary>
    /// A touch on a UI object: press, release and click, as NGUI's camera sends them.
    /// </summary>
    public static void Tap(string name)
    {
        GameObject target = Touchable(name);
        if (target == null)
        {
            return;
        }
        target.SendMessage("OnPress", true);
        target.SendMessage("OnPress", false);
        target.SendMessage("OnClick");
    }

    /// <summary>
    /// Moves a joystick's knob to X, Y from its centre, starting the drag on its first move.
    /// </summary>
    static void Drag(string name, float x, float y)
    {
        GameObject joystick = Touchable(name);
        if (joystick == null)
        {
            return;
        }
        Vector2 old;
        if (!knobs.TryGetValue(name, out old))
        {
            joystick.SendMessage("StartDrag");
        }
        knobs[name] = new Vector2(x, y);
        Transform knob = joystick.transform.FindChild("Knob");
        knob.localPosition = new Vector3(x, y, 0);
        Vector2 delta = new Vector2(x - old.x, y - old.y);
        joystick.SendMessage("OnDrag", delta);
        joystick.SendMessage("OnJoystickRotation", delta);
    }

    static void Release(string name)
    {
        GameObject joystick = Touchable(name);
        if (!knobs.Remove(name) || joystick == null)
        {
            return;
        }
        joystick.transform.FindChild("Knob").localPosition = Vector3.zero;
        joystick.SendMessage("StopDrag");
    }

    public static void ResetInput()
    {
        knobs.Clear();
    }

    /// <summary>
    /// Prints whether the object is active, and a member's value on one of its components (a
    /// label's text when no member is named).
    /// </summary>
    static void Show(string name, string member)
    {
        GameObject target = Find(name);
        if (target == null)
        {
            Console.WriteLine(name + ": none");
            return;
        }
        string text = name + ": " + (target.activeInHierarchy ? "active" : "inactive");
        if (member == null && target.GetComponent<UILabel>() != null)
        {
            text += ", text \"" + target.GetComponent<UILabel>().text + "\"";
        }
        else if (member != null)
        {
            text += ", " + member + " " + Value(target, member);
        }
        Console.WriteLine(text);
    }

    static object Value(GameObject target, string member)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
        foreach (Component component in target.GetComponents<Component>())
        {
            FieldInfo field = component.GetType().GetField(member, flags);
            if (field != null)
            {
                return field.GetValue(component);
            }
            PropertyInfo property = component.GetType().GetProperty(member, flags);
            if (property != null)
            {
                return property.GetValue(component);
            }
        }
        return "(no such member)";
    }
}
