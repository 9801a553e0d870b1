// The host's part: starts the game on a data folder, reads one command a line from standard input,
// feeds it to the scene as a button, an animation event, the Android side or a touch would, runs the
// frames and prints what changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// The snapshot that the previous Changes call returned, keyed by object path or "path
    /// (Component)" or "PlayerPrefs key". The next call compares against it.
    /// </summary>
    static Dictionary<string, string> shown = new Dictionary<string, string>();
    /// <summary>
    /// How many entries of AndroidJavaObject.calls, UnityPurchasing.requests and
    /// Application.openedURLs have already been printed. Changes prints only the entries after
    /// these counts.
    /// </summary>
    static int androidCalls, storeRequests, urls;

    public static int Main(string[] args)
    {
        // With no argument, the data folder is StoryGame under the user's local application data
        // folder.
        string data = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StoryGame");
        Start(data);
        Console.WriteLine("Game started, data in " + Path.GetFullPath(data));
        Console.Write(Changes());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped without running a frame, so a
            // script can carry comments.
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Console.Write(Run(line));
        }
        // The app quits: Unity saves PlayerPrefs.
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>A fresh launch of the game on this data folder, with its first frame run.</summary>
    public static void Start(string dataFolder)
    {
        Scene.Launch(dataFolder);
        // An empty snapshot makes the first Changes after a launch list every visible object and
        // pref as new.
        shown = new Dictionary<string, string>();
        // The counters restart at zero, so Changes reads the three lists from their first entry.
        androidCalls = storeRequests = urls = 0;
        Host.Frame();
    }

    /// <summary>Runs one command and returns what changed.</summary>
    public static string Run(string line)
    {
        // Split(' ', 2) separates the command word from everything after it, keeping the rest's
        // spaces. For example, "swipe HairSwap 500 200" gives "swipe" and "HairSwap 500 200".
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : null;
        try
        {
            switch (words[0])
            {
                case "tap":
                    // A touch at the horizontal centre and 30% of the screen height.
                    Input.Touch(new Vector3(Screen.width / 2, Screen.height * 0.3f, 0));
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same on every machine. A missing
                    // duration gives float.Parse a null, which throws an ArgumentException caught
                    // below.
                    Host.Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    // Returns straight away, without the one Frame that the other commands get
                    // after them.
                    return Changes();
                case "swipe":
                    Swipe(rest.Split(' '));
                    break;
                case "nativead":
                    NativeAdLoads(rest);
                    break;
                default:
                    CallHandler(words[0], rest);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
        {
            return "error: " + e.Message + "\n";
        }
        // One frame after the command lets the scene react before the snapshot is taken.
        Host.Frame();
        return Changes();
    }

    // "<Component>[@object].<Method> [arg]": the method on the scene's component of that type.
    static void CallHandler(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("unknown command " + target);
        string[] typeAndObject = target.Substring(0, dot).Split('@');
        // A tap on a button that is not interactable runs nothing, whichever object names the handler.
        if (Scene.OnClick.TryGetValue(typeAndObject[0] + target.Substring(dot) + " " + arg, out UnityEngine.UI.Button button) && !button.interactable)
            throw new ArgumentException(button.name + " is not interactable");
        // Looks the type up by full name in the game's assembly.
        Type type = typeof(MainMenuScript).Assembly.GetType(typeAndObject[0]);
        if (type == null) throw new ArgumentException("no component " + typeAndObject[0]);
        // Takes the first public method with that name and one parameter if an argument was given,
        // or none if not.
        MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null) throw new ArgumentException("no handler " + target);
        Component component = null;
        if (!method.IsStatic)
        {
            // An instance method needs a component. Objects are filtered by name when "@object"
            // was given, active objects are tried before inactive ones, and the generic
            // GetComponent is called through reflection for the runtime type.
            component = Host.Objects
                .Where(g => typeAndObject.Length == 1 || g.name == typeAndObject[1])
                .OrderBy(g => g.activeInHierarchy ? 0 : 1)
                .Select(g => (Component)typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(g, null))
                .FirstOrDefault(c => c != null);
            if (component == null) throw new ArgumentException("no " + typeAndObject[0] + " in the scene");
        }
        // An int parameter gets the argument parsed. "StartChapter 1" passes 1, and a non-number
        // throws a FormatException that Run reports. Every other parameter type receives the text
        // as it is.
        object[] args = arg == null ? null : new[] { method.GetParameters()[0].ParameterType == typeof(int) ? (object)int.Parse(arg) : arg };
        try { method.Invoke(component, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    static void Swipe(string[] args)
    {
        GameObject go = GameObject.Find(args[0]);
        ChangeMenuItemSwap swap = go == null ? null : go.GetComponent<ChangeMenuItemSwap>();
        if (swap == null) throw new ArgumentException(args[0] + " is not shown");
        // from and to are x positions on a line at 30% of the screen height. "swipe HairSwap 500
        // 200" presses at x 500 and ends the drag at x 200.
        float y = Screen.height * 0.3f, from = float.Parse(args[1]), to = float.Parse(args[2]);
        swap.OnPointerDown(new PointerEventData { position = new Vector2(from, y) });
        // Without movement it is a tap: no drag follows the press.
        if (from != to) swap.OnEndDrag(new PointerEventData { position = new Vector2(to, y) });
    }

    // The Java side's part when a native ad loads: it writes the ad image where SetNativeAdsPath
    // said, and sends the texts.
    static void NativeAdLoads(string content)
    {
        string folder = Path.Combine(Application.persistentDataPath, "NativeAds");
        Directory.CreateDirectory(folder);
        // Overwrites any earlier image, so a second load replaces the first.
        File.Copy(Path.Combine(Scene.SourceFolder, "Resources", "BGS", "PARTY.png"), Path.Combine(folder, "mainImageNativeAd.png"), true);
        // Reaches the object by name with the content string, as a message from the Java side
        // does.
        GameObject.Find("NativeADControl").SendMessage("GetNativeAdContent", content);
    }

    static Dictionary<string, string> Snapshot()
    {
        Dictionary<string, string> state = new Dictionary<string, string>();
        // Objects under a hidden parent can't be seen and are left out until it shows.
        foreach (GameObject g in Host.Objects.Where(g => g.transform.parent == null || g.transform.parent.gameObject.activeInHierarchy))
        {
            string path = g.name;
            // Walks up the parents to build a path such as "Scene/Canvas/MainMenu/Gems".
            for (Transform p = g.transform.parent; p != null; p = p.parent) path = p.name + "/" + path;
            while (state.ContainsKey(path)) path += "'";
            state[path] = g.activeSelf ? "shown" : "hidden";
            // One extra key per component that is present, named after its type.
            foreach (Component c in new Component[] { g.GetComponent<UnityEngine.UI.Text>(), g.GetComponent<UnityEngine.UI.Image>(),
                g.GetComponent<SpriteRenderer>(), g.GetComponent<AudioSource>(), g.GetComponent<Animator>(), g.GetComponent<UnityEngine.UI.Button>() })
            {
                if (c == null) continue;
                // Image fill is printed with two decimals, so a fill of 0.5 shows as "fill 0.50".
                // A fill of 1 or more is not printed.
                string value = c switch
                {
                    UnityEngine.UI.Text t => "\"" + t.text + "\"",
                    UnityEngine.UI.Image i => (i.sprite == null ? "no sprite" : i.sprite.name) + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("0.00") : "") + (i.enabled ? "" : " off"),
                    SpriteRenderer r => r.sprite == null ? "no sprite" : r.sprite.name,
                    AudioSource a => (a.isPlaying ? "plays " : "stopped ") + (a.clip == null ? "nothing" : a.clip.name) + (a.mute ? " muted" : "")
                        + (a.oneShots > 0 ? ", one-shot #" + a.oneShots + " " + a.lastOneShot.name : ""),
                    Animator a => (a.state == "" ? "no state" : a.state) + string.Concat(a.bools.Select(b => " " + b.Key + "=" + b.Value)) + (a.enabled ? "" : " off"),
                    UnityEngine.UI.Button b => b.interactable ? "interactable" : "not interactable",
                    _ => ""
                };
                state[path + " (" + c.GetType().Name + ")"] = value;
            }
        }
        // Prefs come last, so every stored key and value shows up in the diff.
        foreach (KeyValuePair<string, object> pref in PlayerPrefs.All) state["PlayerPrefs " + pref.Key] = pref.Value.ToString();
        return state;
    }

    /// <summary>What changed since the last call, one line each.</summary>
    public static string Changes()
    {
        Dictionary<string, string> now = Snapshot();
        StringBuilder sb = new StringBuilder();
        // Only new or changed keys are printed. A new key prints "key: value", and a changed one
        // prints "key: old -> new". Keys that disappeared, such as objects under a parent that was
        // just hidden, print nothing.
        foreach (KeyValuePair<string, string> kv in now)
            if (!shown.TryGetValue(kv.Key, out string before) || before != kv.Value)
                sb.AppendLine("  " + kv.Key + ": " + (before == null ? "" : before + " -> ") + kv.Value);
        shown = now;
        foreach (string call in AndroidJavaObject.calls.Skip(androidCalls)) sb.AppendLine("  activity: " + call);
        foreach (string request in UnityPurchasing.requests.Skip(storeRequests)) sb.AppendLine("  store: " + request);
        foreach (string url in Application.openedURLs.Skip(urls)) sb.AppendLine("  opened URL: " + url);
        androidCalls = AndroidJavaObject.calls.Count;
        storeRequests = UnityPurchasing.requests.Count;
        urls = Application.openedURLs.Count;
        // Printed on every call while the flag stays set.
        if (Application.quitRequested) sb.AppendLine("  the game quit");
        return sb.ToString();
    }
}
