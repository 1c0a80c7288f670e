// The start: the host's part that the engine would play. It builds each scene in code with the objects,
// components and inspector values that the scripts need, reads steps from standard input, runs the frames
// and prints what a player would see after each step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ProBuilder2.Common;
using ProBuilder2.Examples;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Length in seconds of every frame the host runs; Step turns a line's seconds into a whole
    /// number of these frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Raised by the Application.quitting handler registered below; Run stops reading and Step
    /// stops running frames once it is true, and Start clears it.
    /// </summary>
    public static bool quit;

    static Host()
    {
        // Each builder is wrapped so the "== scene" line prints before its objects are made; the
        // keys "0", "1" and "2" are build indices as strings, the form SceneManager.LoadScene
        // hands on, and loading a name not registered here throws KeyNotFoundException from the
        // dictionary.
        void Scene(string name, Action build) => Engine.scenes[name] = () =>
        {
            Console.WriteLine("== scene " + name + " loaded");
            build();
        };
        Scene("0", Scenes.BuildMenu);
        Scene("1", Scenes.BuildLevel);
        Scene("2", Scenes.BuildLoading);
        Scene("huecube", Scenes.BuildHueCube);
        Scene("highlight", Scenes.BuildHighlight);
        // Registered once, since a static constructor runs once per process, so every later Start
        // reuses the same handler.
        Application.quitting += () => quit = true;
    }

    public static void Main(string[] args)
    {
        // The first argument names the scene to open, such as "huecube"; with none the menu, build
        // index 0, opens.
        Start(args.Length > 0 ? args[0] : "0");
        Run(Console.In);
    }

    public static void Start(string scene)
    {
        quit = false;
        // Input is cleared before Load so that scripts woken while the scene loads read no axis or
        // button held in an earlier run.
        Input.Set(new Dictionary<string, float>(), new string[0]);
        Engine.Load(scene);
    }

    /// <summary>
    /// One step a line, until the input ends or the game quits.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        // quit is tested before reading, so a line that quits the game ends the loop without
        // taking another line from the input.
        while (!quit && (line = input.ReadLine()) != null)
        {
            Step(line);
            // The state is printed after every line, also after a blank one that runs no frames.
            Console.Write(Describe());
        }
        if (quit)
        {
            Console.WriteLine("== quit");
        }
    }

    /// <summary>
    /// "seconds what-is-held...": Axis=value, a held button's name, click:Name to click a shown button once.
    /// </summary>
    public static void Step(string line)
    {
        // A line of only spaces has no words and runs nothing; the first word is the seconds, the
        // rest say what is held.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        var axes = new Dictionary<string, float>();
        var buttons = new List<string>();
        foreach (string word in words.Skip(1))
        {
            string[] axis = word.Split('=');
            // Clicks are tested first and done at once, while the line is still being read, so
            // they act before Input.Set and before any frame of this step.
            if (word.StartsWith("click:"))
            {
                // The first shown object of that name is taken; if it has no Button, Select yields
                // null for it and the click reports no button even when a later object of the same
                // name has one.
                Button button = Engine.loaded.Where(o => o.name == word.Substring(6) && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault();
                if (button == null)
                {
                    Console.WriteLine("no button " + word.Substring(6) + " shown");
                }
                else
                {
                    button.onClick();
                }
            }
            else if (axis.Length == 2)
            {
                // Only a word with exactly one equals sign is an axis: "Horizontal=-1" sets
                // Horizontal to -1, while "a=b=c" splits into three parts and becomes a held
                // button name; a number that does not parse throws FormatException.
                axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }
            else
            {
                buttons.Add(word);
            }
        }
        // Input.Set replaces what was held, so anything not named on this line is released; a
        // button held on the last line and dropped now reads as released in this step's first
        // frame.
        Input.Set(axes, buttons);
        // Seconds over frame time, rounded: "0.5" gives 25 frames, "1" gives 50, and "0" or a
        // negative value gives none, so such a line only clicks and sets input.
        int frames = (int)Math.Round(float.Parse(words[0], CultureInfo.InvariantCulture) / FrameTime);
        // A scene load asked for in a frame happens at that frame's end inside Engine.Step, so
        // later frames of the same line already run the new scene.
        for (int frame = 0; frame < frames && !quit; frame++)
        {
            Engine.Step(FrameTime);
        }
    }

    public static GameObject Find(string name)
    {
        // The first loaded object with that name, shown or not, or null when none has it.
        return Engine.loaded.Find(o => o.name == name);
    }

    public static float Yaw(Transform transform)
    {
        // The object's +z axis is turned by its rotation and its heading measured from +z toward
        // +x: facing +x gives 90, facing -x gives -90, rounded to one decimal.
        Vector3 forward = transform.rotation * new Vector3(0f, 0f, 1f);
        return MathF.Round(Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 1);
    }

    public static Vector3 Centre(pb_Object pb, pb_Face face)
    {
        // The mean of the face's vertex positions, which are local to the object, offset by the
        // object's position only, so rotation and scale are not applied: a quad with corners
        // (0,0,0), (1,0,0), (0,0,1), (1,0,1) on an object at (5,0,0) gives (5.5, 0, 0.5).
        Vector3 sum = Vector3.zero;
        foreach (int index in face.distinctIndices)
        {
            sum += pb.vertices[index];
        }
        return pb.transform.position + sum / face.distinctIndices.Length;
    }

    public static string Describe()
    {
        // Active objects are walked in load order and each recognised component adds its own line,
        // so one object can give several; the trailing blank line separates one step's report from
        // the next.
        var lines = new List<string>();
        // current stays null until an EventSystem has been enabled, and then no button is marked
        // selected.
        GameObject selected = EventSystem.current?.currentSelectedGameObject;
        foreach (GameObject shown in Engine.loaded.Where(o => o.activeInHierarchy))
        {
            if (shown.GetComponent<TimerPanel>() != null || shown.GetComponent<Menu>() != null || shown.GetComponent<OnDisablePanel>() != null || shown.GetComponent<AutoChangeScene>() != null)
            {
                lines.Add("panel " + shown.name);
            }
            if (shown.GetComponent<Button>() != null)
            {
                lines.Add("  button " + shown.name + (shown == selected ? " (selected)" : ""));
            }
            Text text = shown.GetComponent<Text>();
            if (text != null)
            {
                lines.Add($"{shown.name}: \"{text.text}\" {text.color} scale {text.transform.localScale.x}");
            }
            if (shown.GetComponent<Controller>() != null)
            {
                // Each torch is read by its own active flag, not activeInHierarchy, and the
                // Cylinder child with both torches is looked up as Player builds it.
                IEnumerable<string> lit = new[] { "LongTorch", "ShortTorch" }.Where(torch => shown.transform.Find("Cylinder").Find(torch).gameObject.activeSelf);
                // GetBool gives false for a parameter never set, so walking is not listed until
                // IsWalking has been set true.
                lines.Add($"{shown.name} at {shown.transform.position} facing {Yaw(shown.transform)} deg" + (shown.GetComponent<Animator>().GetBool("IsWalking") ? ", walking" : "") + string.Concat(lit.Select(torch => ", " + torch + " lit")));
            }
            if (shown.GetComponent<Ghost>() != null)
            {
                lines.Add($"{shown.name} at {shown.transform.position} {shown.GetComponent<Renderer>().material.color}");
            }
            if (shown.GetComponent<HueCube>() != null)
            {
                // The first active pb_Object in load order is read; one line is made per
                // shared-index group, that is per distinct corner position, so a cube from
                // CubeGenerator, with 24 vertices at 8 places, gives 8 lines, each with the colour
                // of the group's first vertex.
                pb_Object cube = UnityEngine.Object.FindObjectOfType<pb_Object>();
                lines.AddRange(cube.sharedIndices.Select(group => $"corner {cube.vertices[group.array[0]]} {cube.colors[group.array[0]]}"));
            }
            if (shown.GetComponent<HighlightNearestFace>() != null)
            {
                pb_Object plane = UnityEngine.Object.FindObjectOfType<pb_Object>();
                lines.Add($"{shown.name} at {shown.transform.position}");
                // A face counts as blue when the colour of its first distinct vertex equals
                // Color.blue exactly, channel by channel.
                lines.AddRange(plane.faces.Where(face => plane.colors[face.distinctIndices[0]] == Color.blue).Select(face => "blue face at " + Centre(plane, face)));
            }
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine + Environment.NewLine;
    }
}

/// <summary>
/// The scenes, built in code as the engine would load them: build index 0 the menu, 1 the level, 2 the
/// screen that loads the level, and the two mesh examples by name.
/// </summary>
public static class Scenes
{
    public static void BuildMenu()
    {
        // The EventSystem is the first root object, so its OnEnable, which sets
        // EventSystem.current, runs before the other menu objects wake in the same pass.
        Add<EventSystem>(Make("EventSystem"));
        UIManager ui = Add<UIManager>(Make("UIManager"));
        GameObject splash = Make("Splash");
        GameObject mainMenu = Make("MainMenu");
        GameObject options = Make("OptionsPanel");
        // The click actions capture ui and the panels, so a click reaches this scene's UIManager;
        // Play asks for build index 2, the loading screen.
        GameObject play = MakeButton("Play", mainMenu, () => ui.ChangeLevel(2));
        MakeButton("Options", mainMenu, () => ui.ChangeWindow(mainMenu, options));
        MakeButton("Quit", mainMenu, ui.Quit);
        GameObject back = MakeButton("Back", options, () => ui.ChangeWindow(options, mainMenu));
        Add<TimerPanel>(splash, "m_panel", mainMenu);
        Add<Menu>(mainMenu, "m_currentButton", play);
        Add<OnDisablePanel>(options, "m_currentButton", back);
        // The two panels are switched off after their components are added and before Load wakes
        // the scene, so their scripts get no Awake or OnEnable until a panel is first shown.
        mainMenu.SetActive(false);
        options.SetActive(false);
    }

    public static void BuildLoading()
    {
        // The value 1 is build index 1, the level, registered under "1".
        Add<AutoChangeScene>(Make("Loading"), "scene", 1);
    }

    /// <summary>
    /// Checkpoints on one line between the players, so the ghosts roam past the middle and a player who
    /// walks there meets them. The camera comes after the players, so it follows them in the same frame.
    /// </summary>
    public static void BuildLevel()
    {
        // Each name must match a field of GameManager exactly and each value its type, hence 60f
        // rather than 60 for the game time.
        Add<GameManager>(Make("GameManager"), "timer_txt", Label("Timer"), "message_txt", Label("Message"), "scorePlayer1_txt", Label("ScoreP1"), "scorePlayer2_txt", Label("ScoreP2"), "m_gameTime", 60f);
        GameObject checkpoints = Make("Checkpoints");
        Add<CheckpointsManager>(checkpoints);
        // Four checkpoints and four ghosts at z = -15, -5, 5 and 15; each ghost starts on its
        // checkpoint, and the Checkpoints parent sits at the origin so its children's places are
        // world places.
        for (int i = 0; i < 4; i++)
        {
            Make("Checkpoint" + (i + 1), checkpoints.transform, 0f, i * 10f - 15f);
            GameObject ghost = Make("Ghost" + (i + 1), null, 0f, i * 10f - 15f);
            ghost.tag = "Ghost";
            // The Renderer argument is added before the Ghost, so the ghost's components run
            // Transform, Renderer, Ghost, then NavMeshAgent and Collider.
            Add<Ghost>(ghost, "rend", Add<Renderer>(ghost), "m_colorChangeSpeed", 1f);
            // At speed 2 an agent moves 0.04 in each 0.02-second frame.
            Add<NavMeshAgent>(ghost).speed = 2f;
            // Default radius 0.5 against a player's 2, so a ghost and a player trigger once their
            // centres are closer than 2.5, and two ghosts once closer than 1.
            Add<Collider>(ghost);
        }
        GameObject[] players = { Player(1, -5f), Player(2, 5f) };
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        Add<CameraController>(camera, "m_character", players[0].transform, "m_offset", new Vector3(0f, 10f, -8f));
        foreach (GameObject player in players)
        {
            // The camera is made after the players, so each Controller's camera field is filled
            // here, once the camera exists.
            Set(player.GetComponent<Controller>(), "m_mainCamera", camera.transform);
        }
    }

    public static void BuildHueCube()
    {
        Add<HueCube>(Make("HueCube"));
    }

    public static void BuildHighlight()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        Add<HighlightNearestFace>(Make("Mover"));
    }

    private static GameObject Player(int number, float x)
    {
        GameObject player = Make("Player" + number, null, x);
        GameObject cylinder = Make("Cylinder", player.transform);
        Make("LongTorch", cylinder.transform);
        Make("ShortTorch", cylinder.transform);
        // Player 1 stands at (-5, 0, 0) and player 2 at (5, 0, 0); the Animator is added as an
        // argument, before the Controller that holds it.
        Add<Controller>(player, "m_speed", 4f, "anim", Add<Animator>(player), "MyPlayer", number);
        Add<Character>(player, "m_playerNumber", number);
        Add<Collider>(player).radius = 2f;
        // Player 1 gets GhostDetector with m_isPlayer1 set, player 2 gets GhostDetector2 with
        // m_isPlayer2 set.
        if (number == 1)
        {
            Add<GhostDetector>(player, "m_isPlayer1", true);
        }
        else
        {
            Add<GhostDetector2>(player, "m_isPlayer2", true);
        }
        return player;
    }

    private static Text Label(string name)
    {
        return Add<Text>(Make(name));
    }

    private static GameObject MakeButton(string name, GameObject panel, Action click)
    {
        GameObject button = Make(name, panel.transform);
        // Host.Step calls this action directly for a click word naming the button.
        Add<Button>(button).onClick = click;
        return button;
    }

    /// <summary>
    /// Placed before it is parented, so a child's place is relative to its parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0f, float z = 0f)
    {
        // The GameObject constructor adds itself to Engine.loaded, so every object made here joins
        // the scene being built, in creation order.
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, 0f, z);
        // With no parent yet the position is stored as given; the parent setter keeps that local
        // value, so Checkpoint1 made at (0, 0, -15) under Checkpoints sits at its parent's
        // position plus (0, 0, -15) turned by the parent's rotation.
        made.transform.parent = parent;
        return made;
    }

    private static T Add<T>(GameObject target, params object[] inspectorValues) where T : Component, new()
    {
        // Fields are set right after AddComponent and before Load's wake pass, so Awake and
        // OnEnable already see the inspector values.
        return Set(target.AddComponent<T>(), inspectorValues);
    }

    /// <summary>
    /// Sets fields by name, private or not, as the engine fills in a script's inspector values.
    /// </summary>
    private static T Set<T>(T component, params object[] inspectorValues)
    {
        // The values come in pairs, a field name then its value; an odd count throws
        // IndexOutOfRangeException, a name not found on T makes GetField return null and throws,
        // and SetValue throws when the value's type does not fit the field.
        for (int i = 0; i < inspectorValues.Length; i += 2)
        {
            typeof(T).GetField((string)inspectorValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, inspectorValues[i + 1]);
        }
        return component;
    }
}
