/*
 * Runs the game from a console: Main reads its arguments, Setup points the engine at the data
 * folders and registers the scene builders and prefabs, a scene loads, and then each typed line
 * goes through Execute. Execute turns the command word into a simulated click, press, drag, key,
 * slider or input value, or a contact, and then advances the engine by frames. Find, Click, Drag
 * and Contact stand in for input and physics by sending the messages the engine itself would send.
 * After each line Dump prints the active scene, dialogs, counters, placed objects and new
 * analytics events. The _clicks bindings and the _eventsShown count are the state kept from line
 * to line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// The host program: does the engine's part (scenes, prefabs, frames, input, contacts) and prints
/// what the screen shows after each typed line.
/// </summary>
public static class Host
{
    /// <summary>
    /// Actions bound by button name. Click uses this map only when the object it finds has no
    /// HostButton, and a second Bind with the same name replaces the first.
    /// </summary>
    private static readonly Dictionary<string, Action> _clicks = new Dictionary<string, Action>();
    /// <summary>
    /// How many analytics events Dump has already printed, so each event is printed once: with 3
    /// printed and the list now at 5, the next Dump prints only the last two.
    /// </summary>
    private static int _eventsShown;

    public static Camera GameCamera
    {
        // Looked up again on every read rather than cached, so it follows whichever scene is
        // currently loaded.
        get { return GameObject.Find("GameCamera").GetComponent<Camera>(); }
    }

    /// <summary>
    /// Points the engine at the game's data (src/) and the player's folder, and builds the prefabs.
    /// </summary>
    public static void Setup(string dataPath, string persistentPath)
    {
        Application.dataPath = dataPath;
        Application.persistentDataPath = persistentPath;
        // The player's folder must exist before anything saves into it; creating a folder that
        // already exists changes nothing.
        Directory.CreateDirectory(persistentPath);
        // Only builder methods are registered here, and they run on LoadScene, so Setup has to
        // come before the first scene load in Main.
        EngineHost.RegisterScene("MainScene", Scenes.BuildMainScene);
        EngineHost.RegisterScene("GameScene", Scenes.BuildGameScene);
        // Prefabs are built here, before any scene builder can run, because the builders
        // instantiate them.
        Prefabs.Build();
    }

    /// <summary>
    /// Binds a scene button: "click NAME" runs it while the object is active.
    /// </summary>
    public static void Bind(string name, Action action)
    {
        _clicks[name] = action;
    }

    public static void ClearBindings()
    {
        _clicks.Clear();
    }

    public static void Run(float seconds)
    {
        EngineHost.RunFor(seconds);
    }

    /// <summary>
    /// Runs one typed line and then frames; returns false on "quit".
    /// </summary>
    public static bool Execute(string line)
    {
        // Words are split on single spaces with empty entries dropped, so repeated spaces do no
        // harm, but no argument can hold a space: "type Name hello world" sets the value to
        // "hello".
        var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing: no frames run, and the loop goes on.
        if (parts.Length == 0)
        {
            return true;
        }
        // Cleared for each line, so the sounds Mechanics reports are only those started by this
        // line's action and its frames.
        EngineHost.SoundsPlayed.Clear();
        switch (parts[0])
        {
            case "quit":
                return false;
            case "click":
                Click(parts[1]);
                break;
            case "press":
                Find(parts[1]).SendMessage("OnPress", true);
                break;
            case "release":
                Find(parts[1]).SendMessage("OnPress", false);
                break;
            case "drag":
                Drag(Find(parts[1]), new Vector3(Num(parts[2]), Num(parts[3]), 0f));
                break;
            case "type":
                Find(parts[1]).GetComponent<UIInput>().value = parts[2];
                break;
            case "slide":
                Find(parts[1]).GetComponent<UnityEngine.UI.Slider>().value = Num(parts[2]);
                break;
            case "key":
                // The key name must match a KeyCode member exactly; an unknown name makes
                // Enum.Parse throw an ArgumentException, which Main prints as an error line.
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1]));
                break;
            case "contact":
                // The optional fourth word is the speed: "contact A B 5" gives A a relative
                // velocity of (5, 0) and B (-5, 0); without it the speed is 3.
                Contact(Find(parts[1]), Find(parts[2]), false, parts.Length > 3 ? Num(parts[3]) : 3f);
                break;
            case "trigger":
                Contact(Find(parts[1]), Find(parts[2]), true);
                break;
            case "leave":
                // The end of a trigger overlap, reported to both objects.
                Find(parts[1]).SendMessage("OnTriggerExit2D", Find(parts[2]).GetComponent<Collider2D>());
                Find(parts[2]).SendMessage("OnTriggerExit2D", Find(parts[1]).GetComponent<Collider2D>());
                break;
            case "spin":
                // Only the body's angular velocity is set; its effect shows in the frames that run
                // after the switch.
                Find(parts[1]).GetComponent<Rigidbody2D>().angularVelocity = Num(parts[2]);
                break;
            case "wait":
                // Runs exactly the given seconds and returns early, skipping the extra half second
                // the other commands get.
                Run(Num(parts[1]));
                return true;
            default:
                throw new ArgumentException("unknown command: " + parts[0]);
        }
        // Every other command is followed by half a second of frames, so that Dump shows its
        // consequences.
        Run(0.5f);
        return true;
    }

    private static float Num(string text)
    {
        // The invariant culture makes "0.5" parse the same on any machine locale.
        return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// An object by ObjectID or name; active ones first. "A/B" is the part named B inside A.
    /// </summary>
    public static GameObject Find(string name)
    {
        // The last slash splits the path, so "A/B/C" first finds "A/B" by recursion and then looks
        // for C inside it; a slash at index 0 is not a split, and the whole name is looked up.
        int slash = name.LastIndexOf('/');
        if (slash > 0)
        {
            // The first Transform named after the slash wins if several parts share that name.
            var part = Find(name.Substring(0, slash)).GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name.Substring(slash + 1));
            return part != null ? part.gameObject : throw new ArgumentException("nothing named " + name);
        }
        // A placed object's ObjectID is tried before any scene name, and the first match wins if
        // two objects share an ID.
        var baseObject = UnityEngine.Object.FindObjectsOfType<BaseObject>().FirstOrDefault(o => o.ObjectID == name);
        if (baseObject != null)
        {
            return baseObject.gameObject;
        }
        // The engine's GameObject.Find returns only active objects, so a hidden object not matched
        // by its ID is reported as missing.
        var found = GameObject.Find(name);
        if (found == null)
        {
            throw new ArgumentException("nothing named " + name);
        }
        return found;
    }

    public static void Click(string name)
    {
        // Uses the engine's lookup instead of Find, so only an active object can be clicked, and
        // never by ObjectID or path.
        var target = GameObject.Find(name);
        if (target == null)
        {
            throw new ArgumentException("no active button " + name);
        }
        // A HostButton on the object takes precedence over any action bound under the same name.
        var button = target.GetComponent<HostButton>();
        if (button != null)
        {
            button.Click();
            return;
        }
        _clicks[name]();
    }

    /// <summary>
    /// A collision (or trigger overlap) reported to both objects, as the physics engine would, with
    /// the relative speed the two report.
    /// </summary>
    public static void Contact(GameObject a, GameObject b, bool trigger, float speed = 3f)
    {
        var colliderA = a.GetComponent<Collider2D>();
        var colliderB = b.GetComponent<Collider2D>();
        if (trigger)
        {
            // Each side receives the other side's collider, as it would from the physics engine.
            a.SendMessage("OnTriggerEnter2D", colliderB);
            b.SendMessage("OnTriggerEnter2D", colliderA);
            return;
        }
        // The two reports carry equal and opposite velocities along x: with speed 3, A gets (3, 0)
        // and B gets (-3, 0).
        a.SendMessage("OnCollisionEnter2D", new Collision2D { collider = colliderB, relativeVelocity = new Vector2(speed, 0f) });
        b.SendMessage("OnCollisionEnter2D", new Collision2D { collider = colliderA, relativeVelocity = new Vector2(-speed, 0f) });
    }

    /// <summary>
    /// Press, move the pointer over frames to the world point, release on what lies there.
    /// </summary>
    public static void Drag(GameObject item, Vector3 to)
    {
        var camera = GameCamera;
        // The target world point is turned into a screen point once; all three branches below work
        // from it.
        var screenTo = camera.WorldToScreenPoint(to);
        var dragItem = item.GetComponent<UIDragDropItem>();
        if (dragItem != null)
        {
            // The item lives in the UI camera's space: it goes to the UI point over the world point.
            var uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            var from = item.transform.position;
            var uiTo = uiCamera.ScreenToWorldPoint(screenTo);
            // A UI drag item is pressed, moved in ten steps and released, with a frame after each
            // step.
            dragItem.HostPress();
            for (int i = 1; i <= 10; i++)
            {
                // Step i is i/10 of the way, so step 10 lands exactly on uiTo. Each delta runs
                // from the item's current position to the next point, so the item makes up any
                // distance an earlier step left.
                var next = Vector3.Lerp(from, uiTo, i / 10f);
                Input.mousePosition = uiCamera.WorldToScreenPoint(next);
                dragItem.HostDrag(next - item.transform.position);
                EngineHost.RunFrame();
            }
            // The release target is chosen at the world point. With no object excluded, WhatLiesAt
            // skips placed objects, so only a drop surface can be the target here.
            UICamera.hoveredObject = WhatLiesAt(to, null);
            dragItem.HostRelease();
            // The hover is cleared after the release, so later presses don't see a stale target.
            UICamera.hoveredObject = null;
            return;
        }
        // The pointer is put over the item before the press, so that press handlers read the
        // item's own screen position.
        Input.mousePosition = camera.WorldToScreenPoint(item.transform.position);
        item.SendMessage("OnPress", true);
        // A connect handle doesn't travel over frames: it jumps to the target, 0.2 s of frames
        // run, and then it is released over whatever lies there, excluding itself.
        if (item.GetComponent<FeedbackConnectControl>() != null)
        {
            Input.mousePosition = screenTo;
            item.transform.position = to;
            EngineHost.RunFor(0.2f);
            UICamera.hoveredObject = WhatLiesAt(to, item);
            item.SendMessage("OnPress", false);
            UICamera.hoveredObject = null;
            return;
        }
        // For other items, frames run with the pointer still on the item, then the pointer jumps
        // to the target and a second of frames runs before the release.
        EngineHost.RunFor(0.35f);
        Input.mousePosition = screenTo;
        EngineHost.RunFor(1f);
        item.SendMessage("OnPress", false);
    }

    /// <summary>
    /// With objects to hit (all but one), a placed object whose collider holds the point; else the
    /// drop surface there, else nothing.
    /// </summary>
    public static GameObject WhatLiesAt(Vector3 point, GameObject except)
    {
        // Only x and y count in Contains, so z is zeroed here.
        point.z = 0f;
        // The except != null test means a call with no object to exclude never hits a placed
        // object; otherwise the first placed object with a collider whose bounds hold the point is
        // returned.
        var hit = UnityEngine.Object.FindObjectsOfType<BaseObject>()
            .Where(o => except != null && o.gameObject != except && o.GetComponent<Collider2D>() != null)
            .FirstOrDefault(o => Contains(o.GetComponent<Collider2D>().bounds, point));
        if (hit != null)
        {
            return hit.gameObject;
        }
        var surface = UnityEngine.Object.FindObjectsOfType<DragDropSurface>()
            .FirstOrDefault(s => Contains(s.GetComponent<Collider2D>().bounds, point));
        return surface != null ? surface.gameObject : null;
    }

    private static bool Contains(Bounds bounds, Vector3 point)
    {
        // The edges are inclusive: a point exactly on bounds.max.x counts as inside.
        return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
    }

    /// <summary>
    /// What the screen shows: dialogs with texts and buttons, counters, toolbox, field, controls,
    /// logged events.
    /// </summary>
    public static string Dump()
    {
        var text = new StringBuilder();
        // Header line, with the level only in GameScene, e.g. "== GameScene level 4".
        text.AppendLine("== " + EngineHost.ActiveScene + (EngineHost.ActiveScene == "GameScene" ? " level " + ScenesManager.CurrentLevel : ""));
        foreach (var dialog in UnityEngine.Object.FindObjectsOfType<BaseDialog>())
        {
            text.AppendLine("dialog " + dialog.GetType().Name + ": " + Texts(dialog.gameObject) + " buttons [" + Buttons(dialog.gameObject) + "]");
        }
        if (UnityEngine.Object.FindObjectOfType<OptionsDialog>() != null)
        {
            // Shown only while an options dialog exists. Each group's volume parameter is its name
            // plus "Volume", e.g. "SoundVolume=0 dB"; a parameter the mixer lacks prints as
            // "unset".
            text.AppendLine("mixer: " + string.Join(" ", new[] { Prefabs.SoundGroup, Prefabs.MusicGroup }.Select(g => Decibels(g.audioMixer, g.name + "Volume"))));
        }
        var gameManager = GameManager.Instance;
        if (EngineHost.ActiveScene == "GameScene" && gameManager != null)
        {
            // Timer, hints, gems and energy on one line; "bonus" is added only while
            // TimerAnimation is active, and "playing" and "paused" only when they are true.
            text.AppendLine("timer " + gameManager.TimerLabel.text + "  hints " + Label("HintsCount") + "  gems " + ServiceLocator.Get<IGameInfoServices>().Gems
                + "  energy " + ServiceLocator.Get<ILifeService>().GetCurrentEnergy() + (GameObject.Find("TimerAnimation") != null ? "  bonus " + Label("TimerAnimation") : "") + (GameManager.IsGameStarted ? "  playing" : "") + (gameManager.IsPause ? "  paused" : ""));
            if (GameManager.IsEditorMode)
            {
                var builder = UnityEngine.Object.FindObjectOfType<LevelBuilder>();
                var buttons = new[] { gameManager.SaveButton, gameManager.RollbackButton, gameManager.NextButton, GameObject.Find("ButtonUpdateLevels") };
                // The builder's version fields are private, so they are read through reflection;
                // only editor buttons that are set and active are listed.
                text.AppendLine("editor: version " + Private(builder, "_version") + " of " + Private(builder, "_maxVersion") + "  timer input " + gameManager.TimerInput.value
                    + "  buttons [" + string.Join(" ", buttons.Where(b => b != null && b.activeSelf).Select(b => b.name)) + "]");
            }
            // One entry per toolbox container: the prefab name and the number of ToolBoxItem
            // objects under it, e.g. "Ball x2".
            var toolbox = gameManager.ScrollViewGrid.GetComponentsInChildren<ToolBoxItemContainer>()
                .Select(c => c.ToolBoxItem.ItemPerfab.name + " x" + c.GetComponentsInChildren<ToolBoxItem>().Length);
            text.AppendLine("toolbox: " + string.Join(", ", toolbox));
            // Only direct children of GameZone that carry a BaseObject are listed, so helper
            // objects such as the temporary connect object are skipped.
            foreach (Transform child in GameObject.Find("GameZone").transform)
            {
                var baseObject = child.GetComponent<BaseObject>();
                if (baseObject == null)
                {
                    continue;
                }
                // Placeholder {9} puts "turned" right after the rotation, for a y rotation over
                // 90, e.g. 180. A line looks like "  B1 BallObject (1.5, -2) rot 90 active", then
                // any activated, FORBIDDEN and "-> ID" connection marks.
                text.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "  {0} {1} ({2:0.##}, {3:0.##}) rot {4:0}{9} {5}{6}{7}{8}",
                    baseObject.ObjectID, baseObject.GetType().Name, child.position.x, child.position.y, child.eulerAngles.z,
                    child.gameObject.activeSelf ? "active" : "hidden", baseObject.IsMechanicActivated ? " activated" : "", baseObject.ForbiddenPosition ? " FORBIDDEN" : "",
                    baseObject is IConnectableObject connectable && connectable.GetConnectedObjectID() != null ? " -> " + connectable.GetConnectedObjectID() : "",
                    child.eulerAngles.y > 90f ? " turned" : ""));
                // Under each object comes its indented mechanics line, if there is any.
                text.Append(Mechanics(child.gameObject));
            }
            // The names of the active selection controls directly under FeedbackControl;
            // ScreenBounds sits on its parent, so it is never listed.
            var controls = GameObject.Find("FeedbackControl").transform.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name);
            text.AppendLine("controls: " + string.Join(" ", controls));
        }
        else if (EngineHost.ActiveScene == "MainScene")
        {
            // The main-menu buttons, plus the editor flag and the last address the game opened,
            // when set.
            text.AppendLine("menu buttons [" + Buttons(GameObject.Find("Menu")) + "]" + (GameManager.IsEditorMode ? "  editor mode" : "")
                + (EngineHost.LastOpenedUrl != null ? "  opened " + EngineHost.LastOpenedUrl : ""));
            if (GameObject.Find("Missions") != null)
            {
                // Only as many levels as Content has children, in storage order; stars are added
                // only when above zero, e.g. "5 STATE 2*".
                text.AppendLine("missions: " + string.Join(", ", StorageManager.Levels.Items.Take(GameObject.Find("Content").transform.childCount)
                    .Select(l => l.LevelNumber + " " + l.State + (l.StarsCount > 0 ? " " + l.StarsCount + "*" : ""))));
            }
            // The row at the view's centre is marked with a star.
            var rows = UnityEngine.Object.FindObjectsOfType<PlayerItem>().Select(r => Texts(r.gameObject)
                + (Mathf.Abs(GameObject.Find("TopPlayersDialog").transform.InverseTransformPoint(r.transform.position).y) < 1f ? " *" : ""));
            // When that dialog is active, its texts and buttons take the place of the player rows.
            text.AppendLine("leaderboard: " + (GameObject.Find("FacebookDialog") != null ? Texts(GameObject.Find("FacebookDialog")) + " " + Buttons(GameObject.Find("FacebookDialog")) : string.Join(" | ", rows)));
            // Each drawn GUI text is shown by its first line and its y rounded to a whole number.
            var credits = GUI.Drawn.Select(d => string.Format(System.Globalization.CultureInfo.InvariantCulture, "at y {0:0} \"{1}\"", d.rect.y, d.text.Split('\n')[0]));
            text.AppendLine("credits: " + string.Join(", ", credits) + string.Format(System.Globalization.CultureInfo.InvariantCulture, "; credits view y {0:0}", GameObject.Find("CreditsView").transform.localPosition.y));
        }
        // Taking the new events and then storing the full count makes the next Dump start after
        // the last event shown.
        var events = GameAnalytics.Events.Skip(_eventsShown).ToList();
        _eventsShown = GameAnalytics.Events.Count;
        if (events.Count > 0)
        {
            text.AppendLine("events: " + string.Join(", ", events));
        }
        return text.ToString();
    }

    /// <summary>
    /// What the engine now draws or plays differently for an object, read from its engine objects:
    /// belt or rope links, turned or hidden parts, falling bodies, particles, wind, motors and the
    /// sounds the line started. The object's own sprite and body go unnamed.
    /// </summary>
    private static string Mechanics(GameObject root)
    {
        var culture = System.Globalization.CultureInfo.InvariantCulture;
        // The prefix is empty for the root, so the root's own parts read "hidden" or "falls" while
        // a child's read, e.g., "Part1 falls".
        Func<Component, string> part = c => c.gameObject == root ? "" : c.name + " ";
        var links = root.GetComponentsInChildren<Breakable>();
        // Chain links are left out of the sprite list because they are counted as links instead.
        var parts = root.GetComponentsInChildren<SpriteRenderer>().Where(r => r.GetComponent<Breakable>() == null).ToList();
        var seen = new List<string>();
        if (links.Length > 0)
        {
            seen.Add("links " + links.Length + " (" + links.Count(l => l.Broken) + " broken)");
        }
        // Angles are brought into [-180, 180): 350 becomes (530 % 360) - 180 = -10, printed
        // "turned -10". The root is skipped, and angles within 0.05 degrees of zero count as not
        // turned.
        seen.AddRange(parts.Where(r => r.gameObject != root).Select(r => (r.name, Angle: (r.transform.localEulerAngles.z + 180f) % 360f - 180f))
            .Where(p => Mathf.Abs(p.Angle) > 0.05f).Select(p => string.Format(culture, "{0} turned {1:0.#}", p.name, p.Angle)));
        seen.AddRange(parts.Where(r => !r.enabled).Select(r => part(r) + "hidden"));
        // Hinged bodies, kinematic or static bodies and bodies with zero or negative gravity, like
        // the balloon, are never reported as falling.
        seen.AddRange(root.GetComponentsInChildren<Rigidbody2D>()
            .Where(b => b.bodyType == RigidbodyType2D.Dynamic && b.simulated && b.gravityScale > 0f && b.GetComponent<HingeJoint2D>() == null)
            .Select(b => part(b) + "falls"));
        seen.AddRange(root.GetComponentsInChildren<ParticleSystem>().Where(p => p.isPlaying).Select(p => "particles " + p.name));
        seen.AddRange(root.GetComponentsInChildren<AreaEffector2D>().Where(e => e.enabled)
            .Select(e => string.Format(culture, "wind {0:0.#} at {1:0}", e.forceMagnitude, e.forceAngle)));
        seen.AddRange(root.GetComponentsInChildren<HingeJoint2D>().Where(j => j.enabled && j.useMotor)
            .Select(j => string.Format(culture, "{0} motor {1:0}", j.name, j.motor.motorSpeed)));
        // Only sounds whose source is the root itself count, and only those since Execute cleared
        // the list for this line.
        seen.AddRange(EngineHost.SoundsPlayed.Where(s => s.gameObject == root)
            .Select(s => string.Format(culture, "sound {0} volume {1:0.##}", s.clip.name, s.volume)));
        // Everything found goes on one indented line; when nothing was found, nothing is printed.
        return seen.Count > 0 ? "    " + string.Join(", ", seen) + Environment.NewLine : "";
    }

    private static object Private(object target, string field)
    {
        // Looks only on the exact runtime type; a private field declared on a base class is not
        // found this way.
        return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    private static string Decibels(UnityEngine.Audio.AudioMixer mixer, string name)
    {
        float value;
        return mixer.GetFloat(name, out value) ? string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}={1:0.#} dB", name, value) : name + " unset";
    }

    private static string Label(string name)
    {
        var label = GameObject.Find(name);
        // An inactive or missing label reads as empty.
        return label != null ? label.GetComponent<UILabel>().text : "";
    }

    private static string Texts(GameObject root)
    {
        // Order: UI Text with values, NGUI labels with values, other widgets by name only, then
        // slider values in invariant format.
        var texts = root.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.name + "=\"" + t.text + "\"")
            .Concat(root.GetComponentsInChildren<UILabel>().Select(t => t.name + "=\"" + t.text + "\""))
            .Concat(root.GetComponentsInChildren<UIWidget>().Where(w => !(w is UILabel)).Select(w => w.name))
            .Concat(root.GetComponentsInChildren<UnityEngine.UI.Slider>().Select(s => s.name + "=" + s.value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        return string.Join(" ", texts);
    }

    private static string Buttons(GameObject root)
    {
        return string.Join(" ", root.GetComponentsInChildren<HostButton>().Select(b => b.name));
    }

    public static void Main(string[] args)
    {
        // The root folder holds the game's src folder, passed to Setup below.
        var root = FindRoot();
        var scene = args.Length > 0 ? args[0] : "MainScene";
        var data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        // Starts at 1 because the first argument is the scene name.
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--editor")
            {
                GameManager.IsEditorMode = true;
            }
            else if (args[i] == "--data")
            {
                // Options that take a value consume the next argument through ++i.
                data = args[++i];
            }
            else if (args[i] == "--server")
            {
                Server = args[++i];
            }
            else
            {
                // Any other word is read as the level number to start on, with the level version
                // set to -1.
                ScenesManager.CurrentLevel = int.Parse(args[i]);
                ScenesManager.CurrentLevelVersion = -1;
            }
        }
        // The player's folder is made absolute, so it doesn't depend on any later change of the
        // current directory.
        Setup(Path.Combine(root, "src"), Path.GetFullPath(data));
        EngineHost.LoadScene(scene);
        // Half a second of frames lets the scene finish starting before the first Dump.
        Run(0.5f);
        Console.Write(Dump());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Each input line is echoed, so the output reads as a transcript.
            Console.WriteLine("> " + line);
            try
            {
                if (!Execute(line))
                {
                    break;
                }
            }
            catch (ArgumentException e)
            {
                // Only ArgumentException is caught: unknown commands, objects not found and
                // unknown keys print "! message", and the loop continues with a Dump.
                Console.WriteLine("! " + e.Message);
            }
            Console.Write(Dump());
            // A quit request raised by the game ends the loop after the Dump has been printed.
            if (EngineHost.QuitRequested)
            {
                break;
            }
        }
        // Preferences are saved however the loop ends: on "quit", at the end of input or on a quit
        // request.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The level server's address for editor mode; GameScene's builder puts it in the settings
    /// (through PlayerPrefs: the services come after the build).
    /// </summary>
    public static string Server { get; set; }

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the program's folder to the first folder holding Game.slnx, and falls back
        // to the current directory if none does.
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
        {
            dir = dir.Parent;
        }
        return dir != null ? dir.FullName : Directory.GetCurrentDirectory();
    }
}

/// <summary>
/// A button as the scene binds it: a click calls the named method of its target.
/// </summary>
public class HostButton : MonoBehaviour
{
    public MonoBehaviour Target;
    public string Method;
    /// <summary>
    /// The values the button passes, as inspector-set arguments do.
    /// </summary>
    public int[] Arguments;

    public void Click()
    {
        var args = Arguments.Cast<object>().ToArray();
        // Each value is boxed as an int, so the lookup asks for a method, public or not, with that
        // many int parameters: Arguments {2} matches M(int) and calls it with 2.
        Target.GetType().GetMethod(Method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Array.ConvertAll(args, a => a.GetType()), null)
            .Invoke(Target, args);
    }
}
