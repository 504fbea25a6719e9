// The phone and its user: one command a line, as README lists them.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// Turns each command line into engine calls; started stays false until a first scene is started,
/// either by a scene command or by the automatic Launch start.
/// </summary>
public class Commands
{
    /// <summary>
    /// One frame at 60 a second; Step turns seconds into a whole number of these frames.
    /// </summary>
    public const float Frame = 1f / 60;
    /// <summary>
    /// When true, Step sleeps 16 ms after each frame, so one simulated second takes roughly one
    /// second of wall-clock time.
    /// </summary>
    private readonly bool realTime;
    public bool started;

    public Commands(bool realTime) { this.realTime = realTime; }

    /// <summary>The first object of that name, active ones first.</summary>
    public static GameObject Find(string name)
    {
        // Inactive objects are kept as a fallback, so a hidden object can still be found; with no
        // match at all, an ArgumentException names the missing object.
        var all = Engine.Objects().Where(o => o.name == name).ToList();
        var found = all.FirstOrDefault(o => o.activeInHierarchy) ?? all.FirstOrDefault();
        if (found == null) throw new ArgumentException("no object named " + name);
        return found;
    }

    /// <summary>
    /// Words 2 and 3 are x and y, after the command and object name, as in "drag JoystickLeft 320
    /// 180"; the invariant culture makes "1.5" parse the same on every locale.
    /// </summary>
    static Vector2 Point(string[] w) { return new Vector2(Num(w[2]), Num(w[3])); }
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public void Step(float seconds)
    {
        // Seconds are rounded to frames, so wait 0.5 gives 30 frames and wait 0.01 gives 1; the
        // loop ends early once Engine.quit is set, as Application.Quit does.
        for (int i = 0; i < Math.Round(seconds * 60) && !Engine.quit; i++)
        {
            Engine.Step(Frame);
            if (realTime) Thread.Sleep(16);
        }
    }

    public void Run(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // rest holds everything after the command word, inner spaces included, so scene names and
        // spoken phrases with spaces pass whole.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        // Any other first command starts the Launch scene, so language, wifi and scene can set the
        // phone up before anything loads.
        if (!started && w[0] != "scene" && w[0] != "language" && w[0] != "wifi") Start("Launch");
        if (w[0] != "set") Engine.Wake();
        switch (w[0])
        {
            case "scene":
                // The first scene command starts the engine on that scene instead of Launch; later
                // ones load through SceneManager and then run one frame.
                if (!started) Start(rest);
                else { UnityEngine.SceneManagement.SceneManager.LoadScene(rest); Engine.Step(Frame); }
                break;
            // The name is matched ignoring case, so "language chinesesimplified" works; an unknown
            // name throws.
            case "language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), rest, true); break;
            case "wifi":
                NativeHelper.wifiSSID = rest;
                Debug.Log("Phone joined Wi-Fi \"" + rest + "\"");
                // Once a scene is running, every active object with a NativeHelper gets
                // OnNetworkStatusChanged; ToList fixes that set before any handler runs.
                if (started)
                    foreach (var go in Engine.Objects().Where(o => o.activeInHierarchy && o.GetComponent<NativeHelper>() != null).ToList())
                        go.SendMessage("OnNetworkStatusChanged");
                break;
            case "tap": Engine.Tap(Find(w[1])); break;
            case "touch": Engine.PointerDown(Find(w[1]), Point(w)); break;
            case "drag": Engine.Drag(Find(w[1]), Point(w)); break;
            case "release": Engine.PointerUp(Find(w[1]), Point(w)); break;
            case "call": Find(w[1]).SendMessage(w[2]); break;
            // The value is every word after the member, joined by single spaces, so repeated
            // spaces inside it collapse.
            case "set": Set(Find(w[1]), w[2], string.Join(" ", w.Skip(3))); break;
            case "say": PocketSphinx.Instance.Hear(rest); break;
            case "tilt": Engine.Tilt(Num(w[1]), Num(w[2])); break;
            case "focus": Engine.Focus(bool.Parse(w[1])); break;
            // Step(Frame) rounds 1/60 × 60 to exactly one frame after the key.
            case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Step(Frame); break;
            case "wait": Step(Num(w[1])); break;
            case "show": foreach (var l in Engine.Show()) Console.WriteLine(l); break;
            // An unknown command is printed rather than thrown, so the rest of the script still
            // runs.
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    void Start(string scene)
    {
        started = true;
        Engine.Start(scene);
    }

    /// <summary>An Inspector value: a field or property of one of the object's components.</summary>
    static void Set(GameObject go, string member, string value)
    {
        // Only components on go itself count, because children's components are filtered out. The
        // first component with a public instance field of that name, or else a writable property,
        // takes the value; on the same component a field wins over a property.
        foreach (var c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
        {
            var f = c.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
            var p = c.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
            var type = f != null ? f.FieldType : p != null && p.CanWrite ? p.PropertyType : null;
            if (type == null) continue;
            // Enums parse by name ignoring case; other types convert with the invariant culture,
            // so "set AILSeekbar maxValue 5" stores the int 5.
            object v = type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
            return;
        }
        // This is reached when no component has a usable member, including when the only match is
        // a read-only property.
        throw new ArgumentException(go.name + " has no " + member);
    }
}
