// The example host: starts the game on MenuScene, runs its frames and hands on the player's commands, one a line on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The platform is switched before any scene is registered or loaded, so scene code that
        // reads Application.platform sees Android from its first frame.
        if (args.Contains("--android")) Application.platform = RuntimePlatform.Android;
        Scenes.Register();
        Application.LoadLevel("MenuScene");
        Engine.Frame();
        Engine.Frame();
        Console.WriteLine("commands: click NAME | wait SECONDS | move X Y | release | axis NAME VALUE | mouse 0|1 | touch DX | show | quit");
        string line;
        // ReadLine gives null at the end of input, which ends the loop the same way quit does.
        while ((line = Console.ReadLine()) != null)
        {
            // Only argument errors are caught here. A missing word indexes past the end of words,
            // and a word that is not a number fails float.Parse; the line is then reported and
            // reading goes on, while any other exception leaves Main.
            try
            {
                if (!Command(line)) break;
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine("missing or bad argument in \"" + line + "\": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Returns false only for quit, which makes Main stop reading; every other line, known or not,
    /// returns true. Empty entries are dropped, so "wait   2" gives ["wait", "2"] and a line of
    /// spaces does nothing.
    /// </summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // Invariant culture makes "0.5" parse the same whatever the machine's locale; a bad or
        // missing word throws for Main to report.
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        // Looked up afresh for every line; in a scene without a joystick, move and release do
        // nothing because of the ?. calls.
        EasyJoystick joystick = UnityEngine.Object.FindObjectOfType<EasyJoystick>();
        switch (words[0])
        {
            case "click":
                if (!Click(words[1])) Console.WriteLine("no active button " + words[1]);
                break;
            case "wait":
                Engine.Run(number(1));
                break;
            case "move":
                joystick?.Hold(new Vector2(number(1), number(2)));
                break;
            case "release":
                joystick?.Release();
                break;
            case "axis":
                // Every word between the command and the last word forms the axis name, so "axis
                // Mouse X 1" sets "Mouse X" to 1.
                Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), number(words.Length - 1));
                break;
            case "mouse":
                // Only button 0 is driven: "mouse 1" presses it, and any other word releases it.
                Input.SetMouseButton(0, words[1] == "1");
                break;
            case "touch":
                float dx = number(1);
                // "touch 0" clears all touches; any other value gives one moved touch with that
                // horizontal delta, e.g. "touch 10" moves by (10, 0).
                Input.SetTouches(dx == 0f ? new Touch[0] : new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(dx, 0f) } });
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
        return true;
    }

    // Clicks the active button of that name.
    public static bool Click(string name)
    {
        // With several buttons of one name, the first found is clicked; false means none was
        // found, which Command reports.
        UIButton button = UnityEngine.Object.FindObjectsOfType<UIButton>().FirstOrDefault(b => b.name == name);
        button?.Click();
        return button != null;
    }

    // The screen is 1200 wide round x = 0; the menu's panels slide in and out of it.
    static bool InView(Transform t)
    {
        // Example: a panel at x = 0 is in view, one at 1200 or -1200 is not, and one at exactly
        // 600 counts as out.
        return Math.Abs(t.position.x) < 600f;
    }

    static bool OnScreen(Component widget)
    {
        // Buttons and the direct children of buttons are left out, because Show prints them on the
        // button's own line.
        return InView(widget.transform) && !(widget is UIButton) && widget.transform.parent?.GetComponent<UIButton>() == null;
    }

    static string Text(Component widget)
    {
        // Every caller passes only a label, sprite or slider, so the cast below holds. Newlines
        // become spaces so each widget stays on one output line.
        if (widget is UILabel label) return label.text.Replace("\n", " ");
        if (widget is UISprite sprite) return sprite.spriteName;
        // e.g. a value of 0.5 prints as "0.50".
        return ((UISlider)widget).value.ToString("F2", CultureInfo.InvariantCulture);
    }

    // What the screen shows: the widgets in view (those on a button beside it), the upgrade bars, the player and the animals.
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (MonoBehaviour widget in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            // A button in view prints as [name] followed by the texts of its active children, in
            // child order.
            if (widget is UIButton && InView(widget.transform))
            {
                var parts = Enumerable.Range(0, widget.transform.childCount).Select(i => widget.transform.GetChild(i).gameObject)
                    .Where(g => g.activeSelf).Select(g => (Component)g.GetComponent<UILabel>() ?? g.GetComponent<UISprite>()).Where(c => c != null).Select(Text);
                Console.WriteLine("  [" + widget.name + "] " + string.Join(" ", parts));
            }
            else if ((widget is UILabel || widget is UISprite || widget is UISlider) && OnScreen(widget))
            {
                Console.WriteLine("  " + widget.name + ": " + Text(widget));
            }
        }
        Menu menu = UnityEngine.Object.FindObjectOfType<Menu>();
        if (menu != null && InView(menu.upgradesMenuTransform))
        {
            // Counts the active children of a bar group, so a stat with two lit bars prints 2.
            Func<Transform, int> bars = g => Enumerable.Range(0, g.childCount).Count(i => g.GetChild(i).gameObject.activeSelf);
            Console.WriteLine("  bars: strength " + bars(menu.strengthBarGroup) + ", speed " + bars(menu.speedBarGroup) + ", stamina " + bars(menu.staminaBarGroup));
        }
        KTPlayer player = UnityEngine.Object.FindObjectOfType<KTPlayer>();
        if (player != null)
        {
            Console.WriteLine("  player at " + player.transform.position + " facing " + player.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture)
                + " " + player.State + " " + player.model.animation.playing);
        }
        foreach (Enemy enemy in UnityEngine.Object.FindObjectsOfType<Enemy>())
        {
            // A hidden energy bar stands for a dead animal; otherwise the line reads like "60/100"
            // followed by the fill colour.
            string bar = enemy.energyBar.gameObject.activeSelf ? enemy.energyBar.valueCurrent + "/" + enemy.energyBar.valueMax + " "
                + enemy.energyBar.GetComponent<EnergyBarToolkit.FilledRenderer3D>().textureBarColor : "dead";
            Console.WriteLine("  " + enemy.tag + " at " + enemy.transform.position + " " + bar + " " + enemy.animation.playing);
        }
    }
}
