// The start's commands: runs the scene's frames at 60 a second, passes a person's input on, and
// prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using MimeMex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Session
{
    /// <summary>A new run of the program: the scene is built and its first frame runs.</summary>
    public Session(bool debug)
    {
        Engine.Reset();
        Scene.debugEnabled = debug;
        // The builder has to be registered before any frame runs, because LoadPending hands
        // sceneBuilder to Engine.Load when it loads the pending scene.
        SceneManager.sceneBuilder = Scene.Build;
        SceneManager.LoadScene(0);
        Frames(1);
    }

    public static void Frames(int count)
    {
        // Each frame is 1/60 s of game time, since the stub's Time.deltaTime is fixed, so a count
        // of zero or less runs nothing and game time stands still.
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    static int FramesOf(string seconds)
    {
        // Seconds become whole frames, for example "1.5" gives 90 and "0.01" gives 0.6, which
        // rounds to 1. The invariant culture keeps the decimal point fixed, and text that is not a
        // number throws FormatException, which Run reports as "cannot run".
        return (int)Math.Round(double.Parse(seconds, CultureInfo.InvariantCulture) * 60);
    }

    /// <summary>Shown: active, and under no UIScreen or under the one shown.</summary>
    static bool Shown(Component c)
    {
        if (!c.gameObject.activeInHierarchy) return false;
        // The walk starts at the component's own object and goes up. The nearest UIScreen decides
        // on its own, so an outer screen is never consulted.
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            UIScreen screen = t.GetComponent<UIScreen>();
            if (screen != null) return screen.isSelected;
        }
        return true;
    }

    /// <summary>The components of that type in the scene, in creation order.</summary>
    public static T[] All<T>() where T : class
    {
        // With T set to Component, every component of every object matches, which is what Call
        // relies on to find a type by name.
        return Engine.Objects.SelectMany(go => go.GetComponents<T>()).ToArray();
    }

    /// <summary>Runs one line; a line it can't run is named, and the session goes on.</summary>
    public void Run(string line)
    {
        try
        {
            // Exceptions thrown inside a method reached through Call arrive wrapped in
            // TargetInvocationException, and their inner exception is printed in full. Parse and
            // lookup errors get one line each. Any other exception type propagates out of Run to
            // Main.
            Execute(line);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException
            || e is OverflowException || e is InvalidCastException || e is AmbiguousMatchException || e is TargetParameterCountException)
        {
            Console.WriteLine("cannot run: " + line);
        }
    }

    static void Execute(string line)
    {
        // The line splits into at most two parts, the command and the rest. A blank line gives no
        // words and does nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                Frames(FramesOf(arg));
                break;
            case "key":
                string[] key = arg.Split(' ');
                // The key name ignores case. For example, "key space 0.5" holds Space for 30
                // frames and then releases it. The extra frame lets scripts see GetKeyUp, which
                // the stub keeps for one frame only.
                KeyCode code = Enum.Parse<KeyCode>(key[0], true);
                Input.SetKey(code, true);
                Frames(FramesOf(key[1]));
                Input.SetKey(code, false);
                Frames(1);
                break;
            case "swipe":
                // On the stub's 1080 x 1920 screen the centre is (540, 960). The press and the
                // release fall in separate frames, because SwipeManager's else-if reads only the
                // press in a frame that has both. A 300-pixel drag is well past its default
                // minSwipeLength of 50.
                Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                Vector3 drag = arg == "up" ? Vector3.up : arg == "down" ? Vector3.down : arg == "left" ? Vector3.left
                    : arg == "right" ? Vector3.right : throw new FormatException();
                Input.SetMouse(centre, true);
                Frames(1);
                Input.SetMouse(centre + drag * 300, false);
                Frames(1);
                break;
            case "type":
                // The first MainMenuController gets the text set directly. If there is none, the
                // index throws and the line cannot run.
                All<MainMenuController>()[0].nameInput.text = arg;
                break;
            case "click":
                Click(arg);
                break;
            case "call":
                Call(arg);
                break;
            case "scroll":
                // Only the velocity is set here. ScrollRect's LateUpdate moves the list and slows
                // it on later frames, so a wait is needed before the position changes.
                All<ScrollRect>()[0].velocity = new Vector2(float.Parse(arg, CultureInfo.InvariantCulture), 0);
                break;
            case "pause":
            case "resume":
                Engine.ApplicationPause(words[0] == "pause");
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>Presses the Button, or turns on the Toggle, of that name while it is shown.</summary>
    static void Click(string name)
    {
        // Buttons come before toggles, so a Button hides a Toggle of the same name. Only the first
        // object with the name is checked, even when a later one is shown.
        Component target = All<Button>().Cast<Component>().Concat(All<Toggle>()).FirstOrDefault(c => c.gameObject.name == name);
        if (target == null || !Shown(target))
        {
            Console.WriteLine("refused: " + name + " is not shown");
            return;
        }
        if (target is Button button) button.onClick.Invoke();
        else ((Toggle)target).isOn = true;
    }

    /// <summary>
    /// What a scene button wired to that public method does; the words after it are its arguments,
    /// the last taking the rest of the line.
    /// </summary>
    static void Call(string arg)
    {
        string[] parts = arg.Split(' ', 2);
        string[] names = parts[0].Split('.');
        Component target = All<Component>().FirstOrDefault(c => c.GetType().Name == names[0]);
        MethodInfo method = target == null ? null : target.GetType().GetMethod(names[1], BindingFlags.Public | BindingFlags.Instance);
        if (method == null)
        {
            Console.WriteLine("no such method: " + parts[0]);
            return;
        }
        ParameterInfo[] parameters = method.GetParameters();
        // The last parameter takes the rest of the line, so with two parameters "1 two three"
        // gives "1" and "two three". Math.Max(1, 0) makes a method with no parameters accept only
        // an empty tail. A missing dot, overloads, or a count or value that doesn't fit all throw
        // exceptions that Run reports.
        string[] words = parts.Length > 1 ? parts[1].Split(' ', Math.Max(1, parameters.Length), StringSplitOptions.RemoveEmptyEntries) : new string[0];
        if (words.Length != parameters.Length) throw new TargetParameterCountException();
        method.Invoke(target, parameters.Select((p, i) => Convert.ChangeType(words[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    /// <summary>
    /// The screen shown, its texts, the toggles on, the lists' positions, the units' names, the FPS
    /// label and the field in the camera's view: # border, . empty, A.. land of unit 1.., a.. its
    /// trail, 1..9/0 its head.
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        UIScreen shown = All<UIScreen>().FirstOrDefault(s => s.isSelected);
        sb.AppendLine("screen: " + (shown == null ? "none" : shown.type.ToString()));
        foreach (Text t in All<Text>())
            if (Shown(t) && !string.IsNullOrEmpty(t.text) && t.color.a > 0) sb.AppendLine("text " + t.gameObject.name + ": " + t.text);
        foreach (InputField f in All<InputField>())
            if (Shown(f)) sb.AppendLine("input " + f.gameObject.name + ": " + f.text);
        foreach (Toggle t in All<Toggle>())
            if (Shown(t) && t.isOn) sb.AppendLine("toggle on: " + t.gameObject.name);
        foreach (ScrollRect r in All<ScrollRect>())
            if (Shown(r)) sb.AppendLine("list " + r.gameObject.name + ": " + r.horizontalNormalizedPosition.ToString("0.000", CultureInfo.InvariantCulture));
        // The stub's GUI keeps only the last Label text drawn.
        sb.AppendLine("fps: " + GUI.lastLabel);

        Bounds view = Camera.main.GetComponent<FollowingCamera>().OrthographicBounds();
        foreach (TextMesh m in All<TextMesh>())
        {
            Vector3 p = m.transform.position;
            // The view's edges count as inside.
            if (!string.IsNullOrEmpty(m.text) && p.x >= view.min.x && p.x <= view.max.x && p.y >= view.min.y && p.y <= view.max.y)
                sb.AppendLine("unit: " + m.text);
        }
        GridCell[][] cells = GridManager.instance.GridCells;
        float size = Values.instance.GridSize;
        // For example, with a size of 1 and a view from x -2.5 to 7.2, left is Max(0, -3) = 0 and
        // right is 7 when the grid is wide enough.
        int left = Math.Max(0, (int)Math.Floor(view.min.x / size)), right = Math.Min(cells.Length - 1, (int)Math.Floor(view.max.x / size));
        int bottom = Math.Max(0, (int)Math.Floor(view.min.y / size)), top = Math.Min(cells.Length - 1, (int)Math.Floor(view.max.y / size));
        sb.AppendLine("field: rows " + bottom + ".." + top + ", columns " + left + ".." + right);
        // Rows print from the top down, so a higher y appears higher on the page.
        for (int row = top; row >= bottom; row--)
        {
            for (int column = left; column <= right; column++)
            {
                int status = cells[row][column].CellStatus;
                // For example, 112 prints 'L', the land of unit 12; 203 prints 'c', the trail of
                // unit 3; and 310 prints '0', the head of unit 10.
                int id = status % 100;
                sb.Append(status == -1 ? '#' : status == 500 ? '.' : status < 200 ? (char)('A' + id - 1)
                    : status < 300 ? (char)('a' + id - 1) : (char)('0' + id % 10));
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }
}
