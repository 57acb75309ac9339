/*
 * The start: registers the scenes, loads the first one and reads commands, one a line, from
 * standard input (see README): tap, touch, drag, pinch, key, wait, show, quit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using HedgehogTeam.EasyTouch;
using UnityEngine;

/// <summary>
/// Runs a text script against the game: after the first scene settles, each input line becomes one
/// command, and most commands then give the engine a tenth of a second so their effects land before
/// the next line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        EngineHost.Host(Start);
    }

    static void Start()
    {
        // The iOS review dialog's "__Internal" import goes to its device stand-in.
        NativeLibrary.SetDllImportResolver(typeof(LorriTro.RateInsideAppiOS).Assembly, (name, assembly, path) =>
            name == "__Internal" ? NativeLibrary.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "lib__Internal.so")) : IntPtr.Zero);
        // Scenes must be registered before EngineHost.Start can load FirstSplash by name; half a
        // second of engine time passes before any command is read.
        Scenes.Register();
        EngineHost.Start("FirstSplash");
        EngineHost.Run(0.5f);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and # comments are skipped without an echo; every other line is echoed
            // with a > prefix so output lines up with its command.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (words[0] == "quit") break;
                Run(words);
            }
            catch (Exception e)
            {
                // A failing command is reported and the script goes on. Tap's Invoke wraps the
                // handler's own exception in TargetInvocationException, so the inner message is
                // shown; a missing argument or a bad number also lands here.
                Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
        }
        // Leaving the game: the app goes to the background, then quits.
        EngineHost.Pause(true);
        EngineHost.Quit();
        Console.WriteLine("bye");
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                Tap(words[1], words.Skip(2).ToArray());
                EngineHost.Run(0.1f);
                break;
            case "touch": // a tap, also EasyTouch's simple tap, at a screen point
                // With fewer than two coordinates the touch goes to (0,0).
                Vector2 at = words.Length > 2 ? new Vector2(Number(words[1]), Number(words[2])) : Vector2.zero;
                EngineHost.Touch(at);
                EasyTouch.RaiseSimpleTap(new Gesture { position = at });
                EngineHost.Run(0.1f);
                break;
            case "drag": // a finger held down and moved
                // Only the movement is sent: drag 3 -2 reports a delta of (3,-2) and no position.
                EasyTouch.RaiseTouchDown(new Gesture { deltaPosition = new Vector2(Number(words[1]), Number(words[2])) });
                EngineHost.Run(0.1f);
                break;
            case "pinch":
                EasyTouch.RaisePinch(new Gesture { deltaPinch = Number(words[1]) });
                EngineHost.Run(0.1f);
                break;
            case "key":
                EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                EngineHost.Run(0.1f);
                break;
            case "wait":
                EngineHost.Run(Number(words[1]));
                break;
            case "show":
                Show(words.Length > 1 ? words[1] : null);
                break;
            default:
                Console.WriteLine("error: unknown command " + words[0]);
                break;
        }
    }

    static float Number(string word)
    {
        // Invariant culture keeps 0.5 a half on machines whose locale writes decimals with a
        // comma.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // "Type[.n]": the n-th live component of that type (n from 0).
    static Component Find(string spec)
    {
        string[] parts = spec.Split('.');
        // MineItem.2 gives parts MineItem and 2: the first two matching components, in
        // SceneObjects order, are skipped and the third is returned; only the type's short name is
        // compared.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        Component found = EngineHost.SceneObjects.SelectMany(go => go.GetComponents<Component>())
            .Where(c => c.GetType().Name == parts[0]).Skip(n).FirstOrDefault();
        if (found == null) throw new Exception("no live " + spec);
        return found;
    }

    static void Tap(string target, string[] args)
    {
        // Splitting at the last dot lets the component part keep its index: RoomUI.1.Method finds
        // RoomUI.1 and looks up Method.
        int dot = target.LastIndexOf('.');
        Component c = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        // The first public instance method of that name wins if its required parameters are no
        // more, and all its parameters no fewer, than the arguments given: f(int a, int b = 1)
        // takes one or two.
        MethodInfo method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
        if (method == null) throw new Exception("no handler " + target);
        ParameterInfo[] ps = method.GetParameters();
        // Absent trailing arguments take their declared defaults, enums parse by member name, and
        // the rest convert with invariant culture, so 2 becomes an int and 1.5 a float.
        object[] values = ps.Select((p, i) => i >= args.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        method.Invoke(c, values);
    }

    // Prints the active labels (Text, TextMeshPro) under the object, or of the whole scene.
    static void Show(string spec)
    {
        // With a spec, the found object and all its descendants are listed, inactive ones
        // included, before inactive objects are filtered out.
        var objects = spec == null ? EngineHost.SceneObjects : Find(spec).GetComponentsInChildren<Transform>(true).Select(t => t.gameObject);
        foreach (GameObject go in objects.Where(o => o.activeInHierarchy))
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                string text = c is UnityEngine.UI.Text label ? label.text : c is TMPro.TextMeshPro pro ? pro.text : null;
                if (text != null) Console.WriteLine(Path(go.transform) + ": " + text);
            }
    }

    static string Path(Transform t)
    {
        // Builds the path from the root down, as in Canvas/Hud/Settings.
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }
}
