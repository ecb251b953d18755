// The start: plays Unity's part for the game's scripts. It sets up the device and build from the
// flags, registers the scenes and prefabs (Scenes.cs, the editor's part), loads the first scene and
// runs one command a line, printing what happens.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;

public static partial class Game {
    /// <summary>
    /// Last touch point in world coordinates, (0, 0) until a touch command gives one. It persists
    /// between commands, so "drag" or "release" without coordinates reuse the point of the previous
    /// touch.
    /// </summary>
    static Vector2 finger;

    public static void Main(string[] args) {
        Start(args);
        // Console.ReadLine returns null at end of input, which ends the program. Each non-null
        // line is handled by Run before the next one is read.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    // Flags: --scene N, --debug, --lang LANGUAGE, --data DIR, --ads finished|skipped|failed|none
    public static void Start(params string[] args) {
        // Invariant culture makes float.Parse in "move" and "push" read "1.5" as 1.5 on any
        // machine. Printed vectors also use '.' as the decimal point.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Every setting a flag can change is reset here before the flags are read. A second Start
        // with fewer flags therefore doesn't keep values from the previous call.
        Engine.Reset();
        Time.timeScale = 2; // the project's Time setting, which PauseMenu also resumes at
        int scene = Constants.SCENE_LANDING_PAGE;
        Debug.isDebugBuild = false;
        Application.systemLanguage = SystemLanguage.English;
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        AudioListener.volume = 1;
        ChangeScene.runThisBetweenScenes = null;
        for (int i = 0; i < args.Length; i++) {
            try {
                switch (args[i]) {
                    // args[++i] consumes the flag's value. If the value is missing, the
                    // IndexOutOfRangeException is caught below and parsing moves on to the next
                    // argument.
                    case "--scene": scene = int.Parse(args[++i]); break;
                    case "--debug": Debug.isDebugBuild = true; break;
                    // The ignoreCase argument lets "german" or "GERMAN" match. An unknown language
                    // name throws ArgumentException, which is reported as a bad flag.
                    case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i], true); break;
                    // CreateDirectory creates the directory if needed and succeeds if it already
                    // exists. FullName stores it as an absolute path.
                    case "--data": Application.persistentDataPath = Directory.CreateDirectory(args[++i]).FullName; break;
                    case "--ads":
                        // "none" marks ads as not ready and leaves the result at Finished. Any
                        // other value is parsed case-insensitively, so "skipped" gives
                        // ShowResult.Skipped. An unknown value still leaves ready set to true.
                        Advertisement.ready = args[++i] != "none";
                        if (Advertisement.ready) Advertisement.result = Enum.Parse<ShowResult>(args[i], true);
                        break;
                    // An unknown flag is only reported. If it was meant to take a value, that
                    // value is then read as a flag of its own.
                    default: Console.WriteLine("unknown flag " + args[i]); break;
                }
            } catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
                // By now i points at the flag's value or just past the end, so Skip(i - 1).Take(2)
                // prints the flag with its value. For "--scene x" this prints "--scene x". For a
                // trailing "--scene", i equals args.Length and only "--scene" is printed.
                Console.WriteLine("bad flag: " + string.Join(" ", args.Skip(i - 1).Take(2)));
            }
        }
        // The scenes must be registered before LoadScene can find one by its index.
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Frames(1);
    }

    public static void Run(string line) {
        // Only spaces separate words, and runs of spaces give no empty words. A tab stays part of
        // a word.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try {
            Command(words);
        } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
            Console.WriteLine("bad command: " + line);
        }
    }

    // The object of that name, active ones first.
    public static GameObject Find(string name) =>
        Engine.SceneObjects().Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();

    static void Command(string[] words) {
        GameObject target = null;
        // Commands that name an object have it looked up before dispatch, and an unknown name
        // stops the command here. "show" names an object only when a second word follows; a bare
        // "show" prints every root.
        if (new[] { "click", "select", "send", "move", "push" }.Contains(words[0]) || words[0] == "show" && words.Length > 1) {
            target = Find(words[1]);
            if (target == null) {
                Console.WriteLine("no object named " + words[1]);
                return;
            }
        }
        switch (words[0]) {
            case "frames": Engine.Frames(int.Parse(words[1])); break;
            case "touch": Touch(TouchPhase.Began, words); break;
            case "drag": Touch(TouchPhase.Moved, words); break;
            case "release": Touch(TouchPhase.Ended, words); break;
            case "tap":
                // A tap is a Began touch and then an Ended touch at the same point, each followed
                // by its own frame.
                Touch(TouchPhase.Began, words);
                Touch(TouchPhase.Ended, words);
                break;
            case "key":
                // The key is pressed and released on separate frames, with a frame after each.
                // Scripts that check for the key going down and for it going up each get a frame
                // to see it.
                KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                Input.PressKey(key);
                Engine.Frames(1);
                Input.ReleaseKey(key);
                Engine.Frames(1);
                break;
            case "click": Click(target); break;
            // Need returns null when the component is missing, and ?. then skips the call. The
            // third word is the item index.
            case "select": Need<DropDownList>(target)?.OnItemClicked(int.Parse(words[2])); break;
            case "send": Send(target, words[2], words.Skip(3).ToArray()); break;
            // z is kept from the current position; only x and y come from the command.
            case "move": target.transform.position = new Vector3(float.Parse(words[2]), float.Parse(words[3]), target.transform.position.z); break;
            case "push":
                Rigidbody2D body = Need<Rigidbody2D>(target);
                if (body != null) body.velocity = new Vector2(float.Parse(words[2]), float.Parse(words[3]));
                break;
            // "pause" passes true and "resume" passes false. Any other word throws
            // ArgumentException, which Run reports as a bad command.
            case "app": Engine.Broadcast("OnApplicationPause", words[1] == "pause" ? true : words[1] == "resume" ? false : throw new ArgumentException()); break;
            case "show":
                if (target != null) Show(target);
                else foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null)) Tree(root, "");
                break;
            default: Console.WriteLine("unknown command " + words[0]); break;
        }
    }

    /// <summary>
    /// Prints the reason and returns null when the component is missing. Callers must check for
    /// null before using the result.
    /// </summary>
    static T Need<T>(GameObject target) where T : Component {
        T component = target.GetComponent<T>();
        if (component == null) Console.WriteLine(target.name + " has no " + typeof(T).Name);
        return component;
    }

    // One finger, one frame; a command without a point keeps the finger where it was.
    static void Touch(TouchPhase phase, string[] words) {
        // The point changes only when both coordinates are given. "drag 2 3" moves the finger to
        // (2, 3), while "drag 2" keeps the old point.
        if (words.Length > 2) finger = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
        // Without a main camera, no touch is added and no frame runs.
        if (Camera.main == null) {
            Console.WriteLine("no camera to touch through");
            return;
        }
        // The world point becomes a screen point through the main camera before it is recorded
        // with the given phase.
        Input.AddTouch(Camera.main.WorldToScreenPoint(finger), phase);
        Engine.Frames(1);
    }

    static void Click(GameObject target) {
        Selectable selectable = target.GetComponent<Selectable>();
        // A click is refused unless a Selectable exists, is active in the hierarchy, is enabled
        // and is interactable.
        if (selectable == null || !target.activeInHierarchy || !selectable.enabled || !selectable.IsInteractable()) {
            Console.WriteLine("cannot click " + target.name);
        } else if (selectable is Toggle toggle) {
            // A Toggle's state is flipped; every other Selectable is treated as a Button and its
            // onClick is invoked.
            toggle.isOn = !toggle.isOn;
        } else {
            ((Button)selectable).onClick.Invoke();
        }
    }

    static void Send(GameObject target, string method, string[] args) {
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>()) {
            // Scripts are searched in component order. The first method, public or not, with that
            // name and the given number of arguments is the only one called, even when other
            // scripts also match.
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            // Enum parameters are parsed by name, case-sensitively. Other parameters go through
            // Convert.ChangeType under the invariant culture, so "send X Foo 2.5" passes 2.5 to a
            // float parameter.
            object[] values = m.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
            try {
                m.Invoke(script, values);
            } catch (TargetInvocationException e) {
                // Reflection wraps an exception thrown inside the method. Its inner exception is
                // logged, so the command run continues.
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
            return;
        }
        Console.WriteLine("no method " + method + " on " + target.name);
    }

    static void Tree(GameObject g, string indent) {
        Text text = g.GetComponent<Text>();
        // activeSelf marks objects that are switched off themselves, not those hidden by an
        // inactive parent. A Text's content is appended in quotes.
        Console.WriteLine(indent + g.name + (g.activeSelf ? "" : " (inactive)") + (text != null && text.text != null ? " \"" + text.text + "\"" : ""));
        // Depth-first walk that adds two spaces of indent for each level of nesting.
        foreach (Transform child in g.transform) Tree(child.gameObject, indent + "  ");
    }

    // The object, then each component with its public members of plain types.
    static void Show(GameObject g) {
        Console.WriteLine(g.name + " active=" + g.activeInHierarchy + " position=" + g.transform.position + " tag=" + g.tag + " layer=" + g.layer);
        // Transform is skipped because the header line already prints the position.
        foreach (Component c in g.GetComponents<Component>().Where(c => !(c is Transform))) {
            // Members declared on Object, Component or MonoBehaviour are dropped when they come
            // from Component's assembly. Methods and events pass this filter but are removed
            // later, because Value returns null for them.
            var values = c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.DeclaringType.Assembly != typeof(Component).Assembly || !new[] { typeof(Object), typeof(Component), typeof(MonoBehaviour) }.Contains(m.DeclaringType))
                .Select(m => (m.Name, value: Value(c, m))).Where(v => v.value != null);
            Console.WriteLine("  " + c.GetType().Name + string.Concat(values.Select(v => " " + v.Name + "=" + v.value)));
        }
    }

    static string Value(Component c, MemberInfo member) {
        object value;
        try {
            // Only fields and non-indexed properties are read; every other member kind yields null
            // and is not printed. A getter that throws arrives wrapped in
            // TargetInvocationException and is skipped.
            value = member is FieldInfo f ? f.GetValue(c) : member is PropertyInfo p && p.GetIndexParameters().Length == 0 ? p.GetValue(c) : null;
        } catch (TargetInvocationException) {
            return null;
        }
        // Dictionaries are printed as {key:value, ...}.
        if (value is IDictionary map) return "{" + string.Join(", ", map.Keys.Cast<object>().Select(k => k + ":" + map[k])) + "}";
        // Unity objects print their name. A destroyed object converts to false and is left out.
        if (value is Object o) return o ? o.name : null;
        // Only primitives, enums, strings, Vector2, Vector3 and Color are printed; lists and other
        // types are left out.
        return value != null && (value.GetType().IsPrimitive || value.GetType().IsEnum || value is string || value is Vector2 || value is Vector3 || value is Color) ? value.ToString() : null;
    }
}
