// The start: does the host's part of Unity for the game. It lays out the NewYork scene that the scripts look up
// (by name and tag) and plays it from typed commands, one a line, printing a status line after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class NewYork
{
    /// <summary>
    /// Layout sets these each time the scene is laid out, so after a reload they point at the new
    /// objects. Play and Status read them and throw if Start has not run.
    /// </summary>
    public static GameObject Player, YouWinButton, ContinueButton, PauseMenu;
    public static Text DistanceText, AngleText;
    /// <summary>
    /// The five sources on Audio_Manager, in the index order that Status prints.
    /// </summary>
    public static AudioSource[] Sounds;
    /// <summary>
    /// Set only on the first layout, through the ??= at the end of Layout.
    /// </summary>
    public static CheckInternet Internet;

    /// <summary>
    /// Prints one status before any command and one after each. It stops at the end of input or at
    /// a line that trims to "quit".
    /// </summary>
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            Play(line);
            Console.WriteLine(Status());
        }
    }

    public static void Start()
    {
        // LoadScene only records the name. The Step below applies it at the start of frame 1,
        // killing the old root objects and calling Layout, so the fields are filled before Status
        // reads them.
        SceneManager.sceneLayouts["NewYork"] = Layout;
        SceneManager.LoadScene("NewYork");
        Engine.Step();
    }

    public static void Play(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Takes a count from the second word, else 1: "wait 10" steps ten frames, while "left" or
        // "left x" steps one. A count of zero or less steps none.
        int frames = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
        // Find skips inactive and destroyed objects, so once the tutorial is gone "tap" does
        // nothing.
        GameObject tutorial = GameObject.Find("TouchTutorial");
        // An empty line or an unknown word matches no case and steps no frame.
        switch (words.FirstOrDefault())
        {
            case "tap":
                Click(tutorial != null, () => tutorial.GetComponent<TouchTutorial>().StartGame());
                break;
            case "left":
            case "right":
            case "wait":
                for (int i = 0; i < frames; i++)
                {
                    // (100, 100) lies in RotLeft_Joy's inset, x 0 to 200. (1180, 100) lies in
                    // RotRight_Joy's, x 1080 to 1280.
                    Vector2 joystick = new(words[0] == "left" ? 100 : 1180, 100);
                    // "left 3" gives Began, then Stationary twice, as one held touch. "wait" sends
                    // no touch.
                    Input.touches = words[0] == "wait" ? new Touch[0] : new[] { new Touch { position = joystick, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary } };
                    Engine.Step();
                }
                // Cleared so that later Steps, from "esc" or a click, see no touch.
                Input.touches = new Touch[0];
                break;
            case "esc":
                // The key counts as released for this one frame only.
                Input.keysUp = new[] { KeyCode.Escape };
                Engine.Step();
                Input.keysUp = new KeyCode[0];
                break;
            case "continue":
                Click(ContinueButton.activeSelf, () => Player.GetComponent<Movement_Script>().ContinueGame());
                break;
            case "restart":
                Click(YouWinButton.activeSelf, () => Player.GetComponent<Movement_Script>().RestartScene());
                break;
        }
    }

    // A button is clicked in a frame, only while it is shown.
    static void Click(bool shown, Action onClick)
    {
        if (shown)
        {
            Engine.Step(onClick);
        }
    }

    // There is no sound device: a sound counts as played while its source is playing, and is stopped here.
    public static string Status()
    {
        Vector3 p = Player.transform.position;
        // Indexes of the sources that are playing, such as "0 4".
        string sounds = string.Join(" ", Enumerable.Range(0, Sounds.Length).Where(i => Sounds[i].isPlaying));
        // Stopping the sounds here means each status, and each test that calls Status, sees only
        // sounds started since the last call.
        Array.ForEach(Sounds, sound => sound.Stop());
        string shown = string.Join(" ", new[] { ContinueButton, YouWinButton, PauseMenu }.Where(b => b.activeSelf).Select(b => b.name));
        // paused is True only when timeScale is exactly 0, and then each Step adds no time.
        return $"frame {Time.frameCount} GameState {Player.GetComponent<Movement_Script>().GameState} distance '{DistanceText.text}' angle '{AngleText.text}'"
            + $" position ({p.x:F2}, {p.y:F2}, {p.z:F2}) paused {Time.timeScale == 0} sounds [{sounds}] shown [{shown}] WifiConnected {Internet.WifiConnected}";
    }

    static void Layout()
    {
        Player = Box("Player", 0, 10, 0, 0.4f, 2, 0.4f, false);
        Player.tag = "Player";
        // With this center the box spans y 10 to 12, which overlaps the rope's 9.8 to 10.1 from
        // the first frame.
        Player.GetComponent<BoxCollider>().center = new(0, 1, 0);
        // While the body is kinematic, Physics applies no gravity to it.
        Player.AddComponent<Rigidbody>().isKinematic = true;
        Player.AddComponent<Movement_Script>();
        Player.AddComponent<EnemyBalance>();
        GameObject audio = new("Audio_Manager");
        Sounds = Enumerable.Range(0, 5).Select(i => audio.AddComponent<AudioSource>()).ToArray();
        audio.AddComponent<Audio_Script>();
        // Six units behind the player's start at z 0.
        Make("Main Camera", 0, 13, -6).AddComponent<Camera_Script>();
        Make("Goal", 0, 10, 42);
        PauseMenu = new GameObject("PauseMenu");
        new GameObject("LevelManager").AddComponent<LevelManager_Script>();
        YouWinButton = new GameObject("YouWin_Button");
        ContinueButton = new GameObject("RestContinueGame_Button");
        new GameObject("RotLeft_Joy").AddComponent<GUITexture>().pixelInset = new(0, 0, 200, 200);
        new GameObject("RotRight_Joy").AddComponent<GUITexture>().pixelInset = new(1080, 0, 200, 200);
        new GameObject("TouchTutorial").AddComponent<TouchTutorial>();
        DistanceText = new GameObject("Distance_Text").AddComponent<Text>();
        DistanceText.gameObject.AddComponent<Distance_Script>();
        AngleText = new GameObject("Angle_Text").AddComponent<Text>();
        AngleText.gameObject.AddComponent<PlayerAngle_Script>();
        // The rope runs from z 2 to 44; the fall colliders are reached past about 15 degrees of lean.
        Box("RopeThin", 0, 9.95f, 23, 0.1f, 0.3f, 42, false);
        Box("RightFall", 1.2f, 11, 22, 1, 2, 40, false);
        Box("LeftFall", -1.2f, 11, 22, 1, 2, 40, false);
        // Spans y 2 to 6, while RestartZone spans y -2 to 0. Both are 20 wide, so they catch a
        // fall on either side of the rope.
        Box("DyingSoundZone", 0, 4, 22, 20, 4, 60, true);
        Box("RestartZone", 0, -1, 22, 20, 2, 60, false);
        // A trigger across z 19 to 21.
        Box("RestArea", 0, 11, 20, 4, 4, 2, true).AddComponent<RestArea_Script>();
        // Spans z 42.2 to 42.4, just past the Goal at z 42.
        Box("YouWinStopPlayer", 0, 11, 42.3f, 2, 4, 0.2f, false);
        Flock("Birds", 8, -4, 11).AddComponent<Birds_FromLeft_Script>();
        Flock("Balloons", 14, 1.5f, 16).AddComponent<Balloon_Script>();
        // Two people near the start, at z 2 and 5, and two near the end, at z 40 and 44, on
        // alternate sides of the rope.
        foreach ((float x, float z) in new[] { (4f, 2f), (-4f, 5f), (4f, 40f), (-4f, 44f) })
        {
            Make("People", x, 10, z).tag = "People";
        }
        new GameObject("PeopleControl").AddComponent<PeopleControl>();
        // Laid out again with the scene, as in Unity.
        CheckInternet check = new GameObject("CheckInternet").AddComponent<CheckInternet>();
        // The ??= leaves Internet on the first CheckInternet, so one laid out by a later load does
        // not replace it.
        Internet ??= check;
    }

    // A trigger beside the rope holding two children, and the ObstacleDestroy collider where they end.
    static GameObject Flock(string name, float z, float endX, float endY)
    {
        // The trigger spans x -1 to 4 and y 9 to 13, and is one unit deep at z.
        GameObject flock = Box(name, 1.5f, 11, z, 5, 4, 1, true);
        for (int i = 0; i < 2; i++)
        {
            // Parented so that moving the flock moves both children, because setting a position
            // shifts the children by the same amount.
            Make(name + i, 2 + i, 11.5f, z).transform.parent = flock.transform;
        }
        // The Birds' box sits at x -4, to the left, and the Balloons' box at y 16, above.
        Box("ObstacleDestroy", endX, endY, z, 1, 1, 1, false).tag = "ObstacleDestroy";
        return flock;
    }

    static GameObject Box(string name, float x, float y, float z, float width, float height, float depth, bool trigger)
    {
        // Box leaves the collider's center at zero, so the box is centred on the position.
        GameObject box = Make(name, x, y, z);
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = new(width, height, depth);
        collider.isTrigger = trigger;
        return box;
    }

    static GameObject Make(string name, float x, float y, float z)
    {
        GameObject made = new(name);
        made.transform.position = new(x, y, z);
        return made;
    }
}
