/*
 * Reads the save folder from the command line, loads a fresh game run on it, then feeds each line
 * of standard input to Execute until input ends or a quit command arrives. Execute echoes each
 * command and resolves object paths through Engine.Find for the pointer commands. It then drives
 * the engine with clicks, presses, drags, swipes, GUI buttons, pauses and timed waits, running a
 * frame after each input so its handlers act before the next command. Show prints the active
 * hierarchy as an indented tree. Load must run before Execute, because Execute relies on the scene
 * and engine that Load sets up.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game's scene, starts the engine stand-in and plays the commands read from
/// standard input, one a line (see README).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The default save folder sits under the user's local application data; a "--data
        // <folder>" pair anywhere in the arguments replaces it.
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "hamster-idle-save");
        // The bound i + 1 < args.Length keeps a trailing "--data" with no value from reading past
        // the array; if the flag is given twice, the last pair wins.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Load(data);
        string line;
        // ReadLine returns null at end of input, which ends the loop and quits the engine below; a
        // "quit" command has already called Engine.Quit inside Execute and returns straight away,
        // so Quit is not called twice.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Execute(line, Console.Out))
            {
                return 0;
            }
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>
    /// A fresh run of the game on the save in persistentDataPath: scene built, engine started and
    /// its first frame run. setup runs on the loaded save before the scene is built.
    /// </summary>
    public static void Load(string persistentDataPath, Action setup = null)
    {
        // The order matters: the save is reset first, then setup runs, then the scene is wired, so
        // that objects built by Scene.Build see the prepared save when the engine starts them.
        Engine.Reset(persistentDataPath);
        setup?.Invoke();
        // The remote log's fixed address is only a default: runs send it to this machine.
        RemoteDebug.remoteAddress = "http://127.0.0.1:35888/?Log={0}&LogType={1}";
        Scene.Build();
        Engine.Start();
        Engine.Step();
    }

    /// <summary>
    /// Runs one command; false once the game has quit.
    /// </summary>
    public static bool Execute(string command, TextWriter output)
    {
        // Splitting with empty entries removed tolerates repeated spaces; a blank or
        // whitespace-only line does nothing, returns true and is not echoed.
        string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        output.WriteLine("> " + command.Trim());
        string argument = words.Length > 1 ? words[1] : null;
        GameObject target = null;
        // Only the four pointer commands treat their argument as an object path; an unknown path
        // prints a message and skips the command while the game keeps running.
        if (argument != null && (words[0] == "click" || words[0] == "down" || words[0] == "up" || words[0] == "drag"))
        {
            target = Engine.Find(argument);
            if (target == null)
            {
                output.WriteLine("no object " + argument);
                return true;
            }
        }
        switch (words[0])
        {
            case "wait":
                // The seconds are parsed with the invariant culture, so "0.5" means half a second
                // whatever the machine's locale.
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "click":
                Report(output, Engine.Click(target), argument);
                // Each pointer input is followed by one frame, so the handler's effects are
                // visible to the next command or to "show".
                Engine.Step();
                break;
            case "down":
                Report(output, Engine.Press(target), argument);
                Engine.Step();
                break;
            case "up":
                Report(output, Engine.Release(target), argument);
                Engine.Step();
                break;
            case "drag":
                // drag takes its offset from the third and fourth words, so "drag X 10 -20" moves
                // the object X by (10, -20).
                Vector2 delta = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                Report(output, Engine.Drag(target, delta), argument);
                Engine.Step();
                break;
            case "swipe":
                Swipe(argument);
                break;
            case "gui":
                // The button label is everything after the leading "gui " (four characters) of the
                // trimmed line, so labels may contain spaces.
                if (!Engine.PressGUI(command.Trim().Substring(4)))
                {
                    output.WriteLine("no GUI button " + command.Trim().Substring(4));
                }
                Engine.Step();
                break;
            case "show":
                // With a path, "show" prints that object's subtree; without one, it prints every
                // root object.
                GameObject root = argument == null ? null : Engine.Find(argument);
                if (argument != null && root == null)
                {
                    output.WriteLine("no object " + argument);
                    break;
                }
                if (root != null)
                {
                    Show(root, 0, output);
                    break;
                }
                foreach (GameObject o in Engine.Roots)
                {
                    Show(o, 0, output);
                }
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "quit":
                Engine.Quit();
                // Returning false tells Main to stop reading input.
                return false;
            default:
                output.WriteLine("unknown command " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// The engine's input calls return the object that handled the input, or null; only a null
    /// result prints anything, so handled input stays silent.
    /// </summary>
    static void Report(TextWriter output, GameObject handler, string path)
    {
        if (handler == null)
        {
            output.WriteLine("nothing handles " + path);
        }
    }

    /// <summary>
    /// A swipe read through Input: press in the middle of the screen, move 300 units over a few
    /// frames, release.
    /// </summary>
    static void Swipe(string direction)
    {
        // "up", "down" and "left" choose their step, and any other word or no word at all swipes
        // right. Five steps of 60 make the 300 units: "swipe up" moves the pointer from (540, 960)
        // to (540, 1260).
        Vector2 step;
        switch (direction)
        {
            case "up": step = new Vector2(0, 60); break;
            case "down": step = new Vector2(0, -60); break;
            case "left": step = new Vector2(-60, 0); break;
            default: step = new Vector2(60, 0); break;
        }
        Vector2 position = new Vector2(540, 960);
        // Each pointer state is held for one frame, so Input sees a press, five moves and a
        // release over seven frames.
        Engine.SetMouse(position, true);
        Engine.Step();
        for (int i = 0; i < 5; i++)
        {
            position += step;
            Engine.SetMouse(position, true);
            Engine.Step();
        }
        Engine.SetMouse(position, false);
        Engine.Step();
    }

    /// <summary>
    /// Prints depth first with two spaces per level; an object with activeSelf false is skipped
    /// along with its whole subtree, which is why inactive panels and the Prefabs holder do not
    /// appear.
    /// </summary>
    static void Show(GameObject o, int depth, TextWriter output)
    {
        if (!o.activeSelf)
        {
            return;
        }
        StringBuilder line = new StringBuilder();
        line.Append(' ', depth * 2).Append(o.name);
        Text text = o.GetComponent<Text>();
        // Text is printed in quotes only when the component is enabled and the string is
        // non-empty.
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            line.Append(" \"").Append(text.text).Append('"');
        }
        Button button = o.GetComponent<Button>();
        if (button != null)
        {
            line.Append(button.interactable ? " [button]" : " [button disabled]");
        }
        Image image = o.GetComponent<Image>();
        if (image != null && !image.enabled)
        {
            line.Append(" (hidden)");
        }
        // A fill is printed only when it is below 1, with two decimals, so 0.25 appears as "
        // fill=0.25" and a full image shows no fill.
        if (image != null && image.fillAmount < 1)
        {
            line.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        output.WriteLine(line.ToString());
        for (int i = 0; i < o.transform.childCount; i++)
        {
            Show(o.transform.GetChild(i).gameObject, depth + 1, output);
        }
    }
}
