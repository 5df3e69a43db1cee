// Stand-in of the Unity player (the host program): sets the engine stand-in's paths, builds each scene the game
// loads (its screen component on an object with the UI roots the screen expects, and the widgets its code looks
// up by name), runs frames at a fixed step, and carries out typed commands that stand in for touches.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public class PlayerHost
{
    public const float FrameStep = 1f / 30f;

    // A touch held this long on a button is a long press (the input camera sends OnLongPress).
    public const float LongPressSeconds = 1f;

    readonly TextWriter m_Out;

    // The buttons held down by press, with the game time of the press; a long press is sent once.
    readonly Dictionary<GameObject, float> m_Held = new Dictionary<GameObject, float>();

    public PlayerHost(string projectRoot, string runFolder, TextWriter output)
    {
        m_Out = output;
        // The game writes its save file beside its data, so each run reads a copy of the data in its own folder.
        string assets = Path.Combine(runFolder, "Assets");
        CopyFolder(Path.Combine(projectRoot, "Assets"), assets);
        EngineHost.Reset();
        // The persistent data folder exists from the start, as on a device.
        EngineHost.SetPaths(Path.Combine(assets, "StreamingAssets"), Path.Combine(assets, "Resources"),
            Directory.CreateDirectory(Path.Combine(runFolder, "persistent")).FullName);
        EngineHost.Scenes = PlayerScenes.Names;
        EngineHost.SceneLoader = PlayerScenes.Build;
        EngineHost.PrefabBuilder = PlayerScenes.BuildPrefab;
        EngineHost.AssetBuilder = PlayerScenes.BuildAsset;
    }

    public static string FindProjectRoot(string start)
    {
        for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
        {
            if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets")))
                return dir.FullName;
        }
        throw new DirectoryNotFoundException("no Assets/StreamingAssets above " + start);
    }

    public void Start(string scene)
    {
        EngineHost.LoadScene(scene);
        EngineHost.RunFrame(FrameStep);
    }

    /// <summary>
    /// Runs frames for the given seconds of game time, keeping pace with the wall clock so that the
    /// network's replies can arrive between frames.
    /// </summary>
    public void Wait(float seconds)
    {
        var clock = Stopwatch.StartNew();
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
        for (int i = 0; i < frames; i++)
            PacedFrame(clock, i);
    }

    // One frame, the index-th since the clock started, then a sleep until the wall clock reaches its game time.
    void PacedFrame(Stopwatch clock, int index)
    {
        RunFrame();
        int ahead = (int)((index + 1) * FrameStep * 1000 - clock.ElapsedMilliseconds);
        if (ahead > 0)
            Thread.Sleep(ahead);
    }

    /// <summary>Carries out one typed command; false once the command is quit.</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(words[1]);
                break;
            case "press":
                Press(words[1], true);
                break;
            case "release":
                Press(words[1], false);
                break;
            case "drag":
                string[] xy = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Drag(new Vector2(Number(xy[1]), Number(xy[2])), new Vector2(Number(xy[3]), Number(xy[4])));
                break;
            case "type":
                Type(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "pick":
                Pick(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Wait(FrameStep * 2);
                break;
            case "show":
                m_Out.Write(Show());
                break;
            default:
                m_Out.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Reads commands from the input while frames keep running; ends at quit or at the end of the input, when
    /// the game gets the application's pause and quit messages as on exit.
    /// </summary>
    public void RunCommands(TextReader input)
    {
        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        while (!commands.IsCompleted)
        {
            if (commands.TryTake(out string line, (int)(FrameStep * 1000)))
            {
                if (!Execute(line))
                    break;
            }
            else
                RunFrame();
        }
        EngineHost.Quit();
    }

    // One frame, after which a button held long enough gets its long press.
    void RunFrame()
    {
        EngineHost.RunFrame(FrameStep);
        foreach (var held in m_Held.ToList())
        {
            if (held.Value >= 0f && Time.realtimeSinceStartup - held.Value >= LongPressSeconds)
            {
                m_Held[held.Key] = -1f;
                held.Key.SendMessage("OnLongPress", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

    public GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject go in AllObjects())
        {
            if (go.name != name)
                continue;
            if (go.activeInHierarchy)
                return go;
            found = found ?? go;
        }
        return found;
    }

    public void Click(string name)
    {
        GameObject go = Touchable(name);
        if (go == null)
            return;
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Wait(FrameStep * 2);
    }

    /// <summary>A touch going down on the button (held until release) or coming up from it.</summary>
    public void Press(string name, bool down)
    {
        GameObject go = down ? Touchable(name) : Find(name);
        if (go == null)
            return;
        if (down)
            m_Held[go] = Time.realtimeSinceStartup;
        else
            m_Held.Remove(go);
        go.SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
        Wait(FrameStep * 2);
    }

    /// <summary>
    /// The pointer goes down at one screen position, moves to the other over a few frames and comes up; the frames keep
    /// pace with the wall clock, as those of wait do.
    /// </summary>
    public void Drag(Vector2 from, Vector2 to)
    {
        const int steps = 10;
        var clock = Stopwatch.StartNew();
        EngineHost.MovePointer(from);
        EngineHost.PointerButton(true);
        PacedFrame(clock, 0);
        for (int i = 1; i <= steps; i++)
        {
            EngineHost.MovePointer(Vector3.Lerp(from, to, i / (float)steps));
            PacedFrame(clock, i);
        }
        EngineHost.PointerButton(false);
        Wait(FrameStep * 2);
    }

    // The named object, if a touch can reach it: a hidden button, or one whose collider is switched off, takes none.
    GameObject Touchable(string name)
    {
        GameObject go = Find(name);
        if (go == null)
            m_Out.WriteLine("no object named " + name);
        else if (!go.activeInHierarchy)
        {
            m_Out.WriteLine(name + " takes no touch (it is hidden)");
            return null;
        }
        else if (go.GetComponent<Collider>() is { enabled: false })
        {
            m_Out.WriteLine(name + " takes no touch (its collider is off)");
            return null;
        }
        else if (PanelOff(go.transform))
        {
            m_Out.WriteLine(name + " takes no touch (its panel is off)");
            return null;
        }
        else if (TopModalPopup() is GameObject popup && !Ancestors(go.transform).Contains(popup.transform))
        {
            m_Out.WriteLine(name + " takes no touch (" + popup.name + " covers it)");
            return null;
        }
        return go;
    }

    // The system popups whose background covers the screen (CUI's ExistProcessEscape calls them modal), with the number
    // that a screen's or CGlobalUI's copy takes after its name.
    static readonly Regex ModalPopup = new Regex(@"^(pvp_wait_panel|popup_set_ok_no|popup_set_ok|popup_set_empty)\(Clone\)\d*$");

    // The newest modal popup shown (popups join the screen as its last children), which takes every touch but its own.
    GameObject TopModalPopup() => AllObjects().LastOrDefault(go => ModalPopup.IsMatch(go.name) && go.activeInHierarchy && !PanelOff(go.transform));

    // A popup whose panel is off (a removed popup) draws nothing and takes no touch. (GetComponents: a placeholder would
    // make the panel it is asked for.)
    static bool PanelOff(Transform t) => Ancestors(t).Any(up => up.GetComponents<UIPanel>().Any(panel => !panel.enabled));

    // The object's transform and those above it.
    static IEnumerable<Transform> Ancestors(Transform t)
    {
        for (; t != null; t = t.parent)
            yield return t;
    }

    public void Type(string name, string text)
    {
        GameObject go = Find(name);
        // (GetComponents: a placeholder widget would make the input it is asked for)
        UIInput input = go != null ? go.GetComponents<UIInput>().FirstOrDefault() : null;
        UILabel label = input != null ? input.label : go != null ? go.GetComponent<UILabel>() : null;
        if (label == null)
        {
            m_Out.WriteLine("no input named " + name);
            return;
        }
        UITextList list = go.GetComponents<UITextList>().FirstOrDefault();
        if (list != null)
            list.Add(text);
        else
            label.text = text;
        Wait(FrameStep * 2);
    }

    /// <summary>Opens the popup list on the named object and picks the item.</summary>
    public void Pick(string name, string item)
    {
        GameObject go = Touchable(name);
        UIPopupList list = go != null ? go.GetComponents<UIPopupList>().FirstOrDefault() : null;
        if (list == null)
        {
            if (go != null)
                m_Out.WriteLine("no popup list named " + name);
            return;
        }
        if (!list.Pick(item))
            m_Out.WriteLine(name + " has no item " + item + " (items: " + string.Join(", ", list.items) + ")");
        Wait(FrameStep * 2);
    }

    /// <summary>The scene's objects, one a line and indented by depth, with each label's text, each popup list's value, a
    /// sprite's fill and a widget's alpha.</summary>
    public string Show()
    {
        var text = new StringBuilder();
        foreach (GameObject root in EngineHost.RootObjects.ToList())
            Show(root.transform, 0, text);
        return text.ToString();
    }

    void Show(Transform t, int depth, StringBuilder text)
    {
        text.Append(' ', depth * 2).Append(t.name);
        if (!t.gameObject.activeSelf)
            text.Append(" (hidden)");
        UILabel label = t.GetComponent<UILabel>();
        if (label != null)
            text.Append(" \"").Append(label.text).Append('"');
        foreach (UIPopupList list in t.GetComponents<UIPopupList>())
            text.Append(" [").Append(list.value).Append(']');
        // A bar or gauge that is not full: the share of it that shows.
        string fill = t.GetComponents<UISprite>().FirstOrDefault()?.fillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        if (fill != null && fill != "1")
            text.Append(" (fill ").Append(fill).Append(')');
        // A widget or a panel (which fades what it holds) faded below full: its alpha.
        float alpha = (t.GetComponents<UIWidget>().FirstOrDefault()?.color.a ?? 1f) * (t.GetComponents<UIPanel>().FirstOrDefault()?.alpha ?? 1f);
        if (alpha < 1f)
            text.Append(" (alpha ").Append(alpha.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)).Append(')');
        text.AppendLine();
        foreach (Transform child in t)
            Show(child, depth + 1, text);
    }

    IEnumerable<GameObject> AllObjects()
    {
        var pending = new Stack<Transform>(EngineHost.RootObjects.Select(go => go.transform).Reverse());
        while (pending.Count > 0)
        {
            Transform t = pending.Pop();
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--)
                pending.Push(t.GetChild(i));
        }
    }

    static void CopyFolder(string from, string to)
    {
        foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(to + dir.Substring(from.Length));
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            File.Copy(file, to + file.Substring(from.Length), true);
    }
}
