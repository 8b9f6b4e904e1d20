/*
 * Builds every prefab in code: Build resets the kind list and the two mixer groups, makes the
 * chain link, and then calls AddKind once for each placeable kind. AddKind gives each kind a
 * sprite, a static body, a trigger collider and a sound, runs that kind's callback to add children
 * and wire fields, and pairs it with a toolbox prefab. The toolbox container, the player row and
 * the dialogs follow, with dialogs registered as assets under "Dialogs/". Private fields are
 * filled by Set through reflection, and Child, Widget, Text, Label and Button build the children.
 * FeedbackParts is not called by Build; it fills a given control and game zone.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's prefabs as the host builds them: one for each object kind with its children, the
/// toolbox item and container, the chain link, the player row and every dialog. Sprites are
/// blank placeholders.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// One entry per kind, in AddKind order; Build clears it first, so building twice doesn't
    /// duplicate kinds.
    /// </summary>
    public static readonly List<LevelObject> LevelObjects = new List<LevelObject>();
    public static GameObject ToolboxContainer;
    public static GameObject PlayerRow;
    public static GameObject Chain;
    public static AudioMixerGroup SoundGroup;
    public static AudioMixerGroup MusicGroup;

    public static void Build()
    {
        LevelObjects.Clear();
        // Both groups share one mixer; Dump reads a volume parameter named after each group from
        // it.
        var mixer = new AudioMixer();
        SoundGroup = new AudioMixerGroup { name = "Sound", audioMixer = mixer };
        MusicGroup = new AudioMixerGroup { name = "Music", audioMixer = mixer };

        // A link for belts and ropes, built from a body, a small circle collider, a hinge and a
        // Breakable; Dump counts the Breakable parts as links.
        Chain = EngineHost.CreatePrefab("Chain");
        Chain.AddComponent<SpriteRenderer>();
        Chain.AddComponent<Rigidbody2D>();
        Chain.AddComponent<CircleCollider2D>().radius = 0.1f;
        Chain.AddComponent<HingeJoint2D>();
        Chain.AddComponent<Breakable>();
        Chain.layer = 8;

        // The ball needs no extra parts, only a circle collider instead of the default box.
        AddKind<BallObject>("Ball", false, false, false, (go, o) => { }, typeof(CircleCollider2D));
        // The three flask kinds share one component and builder and differ only in the flags:
        // Flask is the goal, BonusFlask the bonus and FileFlask the file.
        AddKind<FlaskObject>("Flask", true, false, false, Flask);
        AddKind<FlaskObject>("BonusFlask", false, false, true, Flask);
        AddKind<FlaskObject>("FileFlask", false, true, false, Flask);
        AddKind<TrampolineObject>("Trampoline", false, false, false, (go, o) =>
        {
            // The trampoline's parts go into private fields, so they are set by reflection; only
            // TrampPart gets a body.
            Set(o, "_trampPart", Child(go, "TrampPart", true).GetComponent<Rigidbody2D>());
            Set(o, "_tampCollider", Child(go, "TrampCollider", false));
        });
        AddKind<MagnetObject>("Magnet", false, false, false, (go, o) =>
        {
            go.AddComponent<PolygonCollider2D>();
            o.MagneticParticles = Widget(go, "MagneticParticles");
            // Plays on awake: it shows whenever the magnet shows its particles, off until the run.
            o.MagneticParticles.AddComponent<ParticleSystem>().Play();
            o.MagneticParticles.SetActive(false);
        });
        AddKind<TubeObject>("Tube", false, false, false, (go, o) =>
        {
            o.edge1 = Child(go, "Edge1", false).GetComponent<Collider2D>();
            o.edge2 = Child(go, "Edge2", false).GetComponent<Collider2D>();
        });
        // The chute's extra box collider starts disabled.
        AddKind<ChuteObject>("Chute", false, false, false, (go, o) => go.AddComponent<BoxCollider2D>().enabled = false);
        AddKind<ScalesObject>("Scales", false, false, false, (go, o) =>
        {
            o.ScalesLeg = Child(go, "ScalesLeg", false);
            o.ScalesArm = Child(go, "ScalesArm", true);
            // The arm is kinematic and hinged, so Dump never reports it as falling.
            o.ScalesArm.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            o.ScalesArm.AddComponent<HingeJoint2D>();
            o.LeftScalepan = Child(go, "LeftScalepan", false);
            o.RightScalepan = Child(go, "RightScalepan", false);
        });
        AddKind<RollerObject>("Roller", false, false, false, (go, o) =>
        {
            Belt(go, o);
            o.Roller = Wheel(go, "Roller");
        });
        AddKind<HamsterObject>("Hamster", false, false, false, (go, o) =>
        {
            Belt(go, o);
            o.Humster = Child(go, "Humster", false);
            o.Humster.AddComponent<Animator>().enabled = false;
            o.HumsterWheel = Wheel(go, "HumsterWheel");
            // The motor speed is preset, but Dump shows a motor only once useMotor is on, so this
            // value appears only after something switches the motor on.
            o.HumsterWheel.GetComponent<HingeJoint2D>().motor = new JointMotor2D { motorSpeed = 100f };
        });
        AddKind<CoolerObject>("Cooler", false, false, false, (go, o) =>
        {
            Belt(go, o);
            o.Roller = Wheel(go, "Roller");
            o.Cooler = Child(go, "Cooler", false);
            o.Cooler.AddComponent<Animator>();
            o.WindParticlesForward = Widget(go, "WindForward").AddComponent<ParticleSystem>();
            o.WindParticlesBackward = Widget(go, "WindBackward").AddComponent<ParticleSystem>();
            // The wind area starts disabled; Dump lists wind only for enabled effectors.
            go.AddComponent<AreaEffector2D>().enabled = false;
        });
        AddKind<RopeConnectableObject>("RopeObject", false, false, false, (go, o) =>
        {
            Rope(go, o);
            o.IsStatic = true;
        });
        AddKind<BalloonObject>("Balloon", false, false, false, (go, o) =>
        {
            Rope(go, o);
            // The connector hangs half a unit below the balloon's centre.
            o.Connector.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            go.GetComponent<SpriteRenderer>().sprite = new Sprite { name = "Balloon" };
            // Negative gravity makes the balloon rise, and the "falls" test in Dump needs gravity
            // above zero, so a balloon never reads as falling.
            go.GetComponent<Rigidbody2D>().gravityScale = -1.5f;
            go.AddComponent<Animator>().enabled = false;
            go.AddComponent<Shadow>();
        }, typeof(PolygonCollider2D));
        AddKind<ScissorsObject>("Scissors", false, false, false, (go, o) =>
        {
            o.Knife1 = Child(go, "Knife1", false);
            o.Knife2 = Child(go, "Knife2", false);
            o.Knife1.layer = o.Knife2.layer = 11;
            // Both knives' colliders start off.
            o.Knife1.GetComponent<Collider2D>().enabled = o.Knife2.GetComponent<Collider2D>().enabled = false;
            // The blade sits under Knife1 and the handle under Knife2, but both forward their
            // collisions to the scissors root.
            ToParent(o.Knife1, "Blade", go);
            ToParent(o.Knife2, "Handle", go);
            o.ActivateLayer = 1;
        });
        AddKind<FurObject>("Fur", false, false, false, (go, o) =>
        {
            // The fur edges are direct children of the root and forward their collisions to it;
            // their colliders and the body's start off.
            o.TopEdge = ToParent(go, "FurTopEdge", go);
            o.BottomEdge = ToParent(go, "FurBottomEdge", go);
            o.Body = Child(go, "Body", false);
            o.TopEdge.GetComponent<Collider2D>().enabled = o.BottomEdge.GetComponent<Collider2D>().enabled = o.Body.GetComponent<Collider2D>().enabled = false;
            o.Fun = Child(go, "Fun", false);
            o.WindParticles = Widget(go, "WindParticles").AddComponent<ParticleSystem>();
            o.WindEffector = Widget(go, "WindEffector");
            // The wind effector starts with a force of 2 on an inactive object, so it has no
            // effect until it is activated.
            o.WindEffector.AddComponent<AreaEffector2D>().forceMagnitude = 2f;
            o.WindEffector.SetActive(false);
        });

        var containerRoot = EngineHost.CreatePrefab("ToolboxContainer");
        // The Items child gets a collider from Child; it is removed because this container needs
        // none.
        var items = Child(containerRoot, "Items", false);
        UnityEngine.Object.Destroy(items.GetComponent<Collider2D>());
        // Dump finds toolbox counts through these containers and counts the ToolBoxItem objects
        // under each one.
        Set(items.AddComponent<ToolBoxItemContainer>(), "_countLabel", Label(items, "Count"));
        ToolboxContainer = containerRoot;

        PlayerRow = EngineHost.CreatePrefab("PlayerRow");
        var row = PlayerRow.AddComponent<PlayerItem>();
        // The row's three labels are what Dump prints for each leaderboard row.
        Set(row, "_position", Label(PlayerRow, "Position"));
        Set(row, "_name", Label(PlayerRow, "Name"));
        Set(row, "_score", Label(PlayerRow, "Score"));

        BuildDialogs();
    }

    private static void AddKind<T>(string name, bool isGoal, bool isFile, bool isBonus, Action<GameObject, T> extra, Type collider = null) where T : BaseObject
    {
        var go = EngineHost.CreatePrefab(name);
        go.AddComponent<SpriteRenderer>();
        // Every kind starts with a static body and a trigger collider, a box unless the caller
        // names another Collider2D type.
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        ((Collider2D)go.AddComponent(collider ?? typeof(BoxCollider2D))).isTrigger = true;
        var baseObject = go.AddComponent<T>();
        baseObject.IsDraggable = true;
        baseObject.IsRotatable = true;
        baseObject.IsTurnable = true;
        baseObject.ObjectSound = new AudioClip { name = name + "Sound" };
        baseObject.ObjectSoundMixerGroup = SoundGroup;
        // The callback runs after the defaults, so it can override them, as Flask does with
        // IsDraggable.
        extra(go, baseObject);

        var toolbox = EngineHost.CreatePrefab(name + "Toolbox");
        toolbox.AddComponent<UI2DSprite>();
        toolbox.AddComponent<BoxCollider2D>();
        // The toolbox prefab refers back to the object prefab it places.
        toolbox.AddComponent<ToolBoxItem>().prefab = go;

        LevelObjects.Add(new LevelObject { Key = name, ObjectPrefab = go, ToolboxPrefab = toolbox, IsGoal = isGoal, IsFile = isFile, IsBonus = isBonus });
    }

    /// <summary>
    /// A belt wheel: links go round its Container, a Chain drawn with the belt materials.
    /// </summary>
    private static void Belt(GameObject go, BeltConnectableObject belt)
    {
        belt.IsConnectable = true;
        belt.ChainPerfab = Chain;
        belt.BeltMaterial = new Material { name = "Belt" };
        belt.BeltShadowMaterial = new Material { name = "BeltShadow" };
        belt.Container = Widget(go, "Container");
        // The container's circle collider is where the belt links go round the wheel.
        belt.Container.AddComponent<CircleCollider2D>();
    }

    /// <summary>
    /// A rope end: the rope hangs from its Connector, a Chain drawn with the rope materials.
    /// </summary>
    private static void Rope(GameObject go, RopeConnectableObject rope)
    {
        rope.IsConnectable = true;
        rope.ChainPerfab = Chain;
        rope.RopeMaterial = new Material { name = "Rope" };
        rope.RopeShadowMaterial = new Material { name = "RopeShadow" };
        rope.Connector = Widget(go, "Connector");
        // The connector gets a kinematic body, so the rope has a body to hang from.
        rope.Connector.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        rope.ConnectorSprite = Child(go, "ConnectorSprite", false);
    }

    /// <summary>
    /// A wheel on its axle (a hinge), at rest while placing: kinematic, its collider off until the run.
    /// </summary>
    private static GameObject Wheel(GameObject go, string name)
    {
        var wheel = Child(go, name, true);
        wheel.AddComponent<HingeJoint2D>();
        wheel.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        wheel.GetComponent<Collider2D>().enabled = false;
        return wheel;
    }

    /// <summary>
    /// A part whose collisions go to the object (scissors handle and blade, fur edges).
    /// </summary>
    private static GameObject ToParent(GameObject parent, string name, GameObject root)
    {
        var part = Child(parent, name, false);
        // Parent is the root, not the direct parent, so a part nested under a knife still reports
        // to the whole scissors.
        part.AddComponent<ChildCollisonToParent>().Parent = root;
        return part;
    }

    private static void Flask(GameObject go, FlaskObject flask)
    {
        // Two parts with bodies and a crystal with an Animation component.
        flask.Parts = new[] { Child(go, "Part1", true).GetComponent<Rigidbody2D>(), Child(go, "Part2", true).GetComponent<Rigidbody2D>() };
        flask.Crystal = Child(go, "Crystal", false);
        flask.Crystal.AddComponent<Animation>();
        // This overrides the draggable flag AddKind set, for all three flask kinds.
        flask.IsDraggable = false;
    }

    /// <summary>
    /// A child with a blank sprite and a collider, and a body when asked.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, bool body)
    {
        var child = new GameObject(name);
        // Passing false keeps the child's zero local position, so it starts at the parent's
        // origin.
        child.transform.SetParent(parent.transform, false);
        child.AddComponent<SpriteRenderer>();
        child.AddComponent<BoxCollider2D>();
        if (body)
        {
            child.AddComponent<Rigidbody2D>();
        }
        return child;
    }

    public static GameObject Widget(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    public static Text Text(GameObject parent, string name)
    {
        return Widget(parent, name).AddComponent<Text>();
    }

    public static UILabel Label(GameObject parent, string name)
    {
        return Widget(parent, name).AddComponent<UILabel>();
    }

    public static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        var button = Widget(parent, name);
        var hostButton = button.AddComponent<HostButton>();
        hostButton.Target = target;
        hostButton.Method = method;
        return button;
    }

    public static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        // Climbs the base types, because GetField doesn't return private fields declared on a base
        // class; the most derived declaration wins.
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    private static T Dialog<T>(string name) where T : BaseDialog
    {
        var go = EngineHost.CreatePrefab(name);
        var dialog = go.AddComponent<T>();
        // Registered under "Dialogs/NAME", so the dialog can be loaded by that path.
        EngineHost.RegisterAsset("Dialogs/" + name, go);
        return dialog;
    }

    private static void BuildDialogs()
    {
        var info = Dialog<MissionInfoDialog>("MissionInfoDialog");
        Set(info, "_message", Text(info.gameObject, "Message"));
        // Ok and Continue call the same method.
        Set(info, "_buttonOk", Button(info.gameObject, "ButtonOk", info, "ContinuePressed"));
        Set(info, "_buttonContinue", Button(info.gameObject, "ButtonContinue", info, "ContinuePressed"));
        Set(info, "_buttonOptions", Button(info.gameObject, "ButtonOptions", info, "OptionsPressed"));
        Set(info, "_buttonSelectLevel", Button(info.gameObject, "ButtonSelectLevel", info, "SelectLevelPressed"));

        var failed = Dialog<MissionFailedDialog>("MissionFailedDialog");
        Set(failed, "_message", Text(failed.gameObject, "Message"));
        Set(failed, "_lifeCount", Text(failed.gameObject, "Lives"));
        Button(failed.gameObject, "ButtonTryAgain", failed, "TryAgainPressed");
        Button(failed.gameObject, "ButtonSelectLevel", failed, "SelectLevelPressed");

        var succeed = Dialog<MissionSucceedDialog>("MissionSucceedDialog");
        // Three star widgets, each showing "*", all hidden until the dialog turns them on.
        var stars = new GameObject[3];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Widget(succeed.gameObject, "Star" + (i + 1));
            stars[i].AddComponent<Text>().text = "*";
            stars[i].SetActive(false);
        }
        Set(succeed, "_starts", stars);
        Set(succeed, "_score", Text(succeed.gameObject, "Score"));
        Set(succeed, "_shareText", Text(succeed.gameObject, "ShareText"));
        Button(succeed.gameObject, "ButtonMenu", succeed, "MenuPressed");
        Button(succeed.gameObject, "ButtonShare", succeed, "SharePressed");
        Button(succeed.gameObject, "ButtonNextLevel", succeed, "NextLevelPressed");

        var options = Dialog<OptionsDialog>("OptionsDialog");
        Set(options, "_soundGroup", SoundGroup);
        Set(options, "_musicGroup", MusicGroup);
        options._soundSlider = Widget(options.gameObject, "SoundSlider").AddComponent<Slider>();
        options._musicSlider = Widget(options.gameObject, "MusicSlider").AddComponent<Slider>();
        // Authored at full volume, the mixer's own 0 dB: a kept volume of 0 then reaches the mixer.
        options._soundSlider.value = 1f;
        options._musicSlider.value = 1f;
        // The close button's label carries the localization key "OK".
        Text(Button(options.gameObject, "ButtonClose", options, "CloseAction"), "CloseLabel").gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = "OK";

        var store = Dialog<StoreDialog>("StoreDialog");
        Set(store, "_gemsCounts", Text(store.gameObject, "Gems"));
        // One tab per category value: index i names the tab through the cast, e.g. "Tab" plus the
        // category name, and labels its highlight text.
        var tabs = new ImageHighlightScript[Enum.GetValues(typeof(ShopItemCategory)).Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Button(store.gameObject, "Tab" + (ShopItemCategory)i, store, "SetCategory").AddComponent<ImageHighlightScript>();
            // The tab's index is its argument, so a click calls SetCategory with that one int.
            tabs[i].GetComponent<HostButton>().Arguments = new[] { i };
            var highlight = Text(tabs[i].gameObject, "Tab");
            highlight.text = ((ShopItemCategory)i).ToString();
            Set(tabs[i], "_highlight", highlight.gameObject);
        }
        Set(store, "_tabs", tabs);
        // Six store slots, Item1 to Item6, each with its own labels, icons and buy button.
        var containers = new StoreContainer[6];
        for (int i = 0; i < containers.Length; i++)
        {
            containers[i] = StoreItem(store.gameObject, "Item" + (i + 1));
        }
        Set(store, "_containers", containers);
        Button(store.gameObject, "ButtonClose", store, "CloseAction");

        var common = Dialog<CommonDialog>("CommonDialog");
        Set(common, "_message", Text(common.gameObject, "Message"));
        Set(common, "_action", Text(Button(common.gameObject, "ButtonAction", common, "ActionPressed"), "Action"));
        Button(common.gameObject, "ButtonClose", common, "ClosePressed");
        Set(common, "_icons", Icons(common.gameObject));
    }

    private static GameObject[] Icons(GameObject parent)
    {
        // One widget per ItemIcon value, named after that value.
        var icons = new GameObject[Enum.GetValues(typeof(ItemIcon)).Length];
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i] = Widget(parent, ((ItemIcon)i).ToString());
        }
        return icons;
    }

    private static StoreContainer StoreItem(GameObject parent, string name)
    {
        var item = Widget(parent, name).AddComponent<StoreContainer>();
        Set(item, "_title", Text(item.gameObject, "Title"));
        Set(item, "_description", Text(item.gameObject, "Description"));
        Set(item, "_count", Text(item.gameObject, "Count"));
        Set(item, "_price", Text(item.gameObject, "Price"));
        Set(item, "_icons", Icons(item.gameObject));
        // The button's name includes the item's name, so each slot can be clicked on its own, e.g.
        // "click BuyItem3".
        Button(item.gameObject, "Buy" + name, item, "BuyPressed");
        return item;
    }

    /// <summary>
    /// The controls around the selected piece: turn, rotate, delete, move and connect.
    /// </summary>
    public static void FeedbackParts(FeedbackControl control, GameObject gameZone)
    {
        var go = control.gameObject;
        control.ControlTurn = Button(go, "ControlTurn", control, "TurnPressed");
        control.ControlRotate = Button(go, "ControlRotate", control, "RotatePressed");
        control.ControlDelete = Button(go, "ControlDelete", control, "DeletePressed");
        control.ControlMove = Widget(go, "ControlMove");
        // Move is not a button but a drag control.
        control.ControlMove.AddComponent<DragControl>();
        control.ControlConnect = Widget(go, "ControlConnect");
        control.ControlConnect.AddComponent<UI2DSprite>();
        control.ControlConnect.AddComponent<CircleCollider2D>();
        control.ControlConnect.AddComponent<UIButton>();
        // Host.Drag treats an object with this component specially: it jumps to the target and is
        // released over what lies there.
        var connect = control.ControlConnect.AddComponent<FeedbackConnectControl>();
        // The temporary connect object sits inside the game zone, inactive, with a body and a 0.2
        // collider; Dump skips it because it has no BaseObject.
        connect.ConnectableTempObject = Widget(gameZone, "ConnectedTemp");
        connect.ConnectableTempObject.AddComponent<Rigidbody2D>();
        connect.ConnectableTempObject.AddComponent<CircleCollider2D>().radius = 0.2f;
        connect.ConnectableTempObject.SetActive(false);
        // The screen bounds go on the control's parent, next to the control, as an 18 by 10 box
        // whose collider starts disabled.
        var bounds = new GameObject("ScreenBounds");
        bounds.transform.SetParent(go.transform.parent, false);
        var box = bounds.AddComponent<BoxCollider2D>();
        box.size = new Vector2(18f, 10f);
        box.enabled = false;
        control.ScreenBounds = box;
    }
}
