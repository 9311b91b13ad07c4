// The start: plays the engine's part. It builds the game's scenes from the game's own components, as
// scene files would hold them, loads the title and runs frames in real time with keys from the terminal.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using assets;
using UnityEngine;

/// <summary>
/// Main owns the frame loop, the two Feed overloads and Hold turn terminal input into engine input,
/// and the Build methods are registered with the engine as scene builders that create each scene's
/// objects and wire them together.
/// </summary>
static class Program
{
    /// <summary>
    /// Maps an axis name to the game time after which the loop sets that axis back to 0; Hold
    /// writes the entries and the loop removes them once they expire.
    /// </summary>
    static readonly Dictionary<string, float> axisUntil = new Dictionary<string, float>();

    static void Main()
    {
        Engine.RegisterScene("title", BuildTitle);
        Engine.RegisterScene("bubsyland", BuildBubsyland);
        Engine.LoadScene("title");
        Console.WriteLine("Return starts; arrows or WASD fly, Space flaps, letters type cheat codes, Escape toggles full screen.");

        // Console.KeyAvailable and ReadKey throw when input is redirected, so piped input is read
        // instead by a background thread that fills the queue.
        bool piped = Console.IsInputRedirected;
        var input = new Queue<char>();
        // The reader thread sets this once Read returns -1 at the end of the input.
        bool inputEnded = false;
        if (piped)
            new Thread(() => { int c; while ((c = Console.In.Read()) >= 0) lock (input) input.Enqueue((char)c); inputEnded = true; }) { IsBackground = true }.Start();

        var texts = new Dictionary<TextMesh, string>();
        // The last scene name announced; starting at null makes the first frame print a [scene]
        // line.
        string scene = null;
        // nextPosition limits [player] lines to one per game second; endAt stays at MaxValue
        // unless piped input ends.
        float nextPosition = 0f, endAt = float.MaxValue;
        // Wall-clock time, compared with Time.time below to pace the frames in real time.
        var clock = Stopwatch.StartNew();
        while (!Engine.QuitCalled && Time.time < endAt)
        {
            if (piped)
            {
                // Only one queued character is fed per frame, so a whole cheat code piped in at
                // once still reaches the game one letter per frame.
                lock (input) if (input.Count > 0) Feed(input.Dequeue());
                // The MaxValue check sets the deadline only once, three game seconds after the
                // last character is taken, so its effects can still show before the loop ends.
                if (inputEnded && input.Count == 0 && endAt == float.MaxValue) endAt = Time.time + 3f;
            }
            else
                while (Console.KeyAvailable) Feed(Console.ReadKey(true));
            // Iterates over a copy because expired axes are removed from the dictionary inside the
            // loop.
            foreach (var axis in new List<string>(axisUntil.Keys))
                if (Time.time > axisUntil[axis]) { Engine.SetAxis(axis, 0f); axisUntil.Remove(axis); }

            Engine.RunFrame();

            if (scene != Application.loadedLevelName)
                Console.WriteLine("[scene] " + (scene = Application.loadedLevelName));
            foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            {
                // Newlines become " / " so each text stays on one output line, and a named tint is
                // appended so a change of colour alone also gets printed.
                string shown = mesh.text.Replace("\n", " / ") + Tint(mesh.color);
                if (!texts.TryGetValue(mesh, out string last) || last != shown)
                    Console.WriteLine("[text] " + mesh.name + ": " + (texts[mesh] = shown));
            }
            // The player is looked up by name each frame, so a position is reported only in scenes
            // with an object named "bubsy".
            GameObject player = GameObject.Find("bubsy");
            if (player && Time.time >= nextPosition)
            {
                nextPosition = Time.time + 1f;
                Console.WriteLine("[player] " + player.transform.position);
            }
            // Game time that is ahead of wall-clock time is slept off: for example, Time.time 2.5
            // s with 2480 ms elapsed waits 20 ms; when the loop is behind, wait is 0 or less and
            // it does not sleep.
            int wait = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
    }

    /// <summary>The colour of a text, named when it is one that the cheat codes show.</summary>
    static string Tint(Color c)
    {
        // Colour == is approximate, so only colours within 1e-5 of pure green, blue or red get a
        // name; any other colour gives an empty suffix.
        return c == Color.green ? " (green)" : c == Color.blue ? " (blue)" : c == Color.red ? " (red)" : "";
    }

    /// <summary>
    /// Arrows and Escape are handled by key code; any other key falls through to the char overload
    /// unless its KeyChar is '\0', as for keys that type nothing.
    /// </summary>
    static void Feed(ConsoleKeyInfo key)
    {
        switch (key.Key)
        {
            case ConsoleKey.UpArrow: Hold("Vertical", 1f); return;
            case ConsoleKey.DownArrow: Hold("Vertical", -1f); return;
            case ConsoleKey.LeftArrow: Hold("Horizontal", -1f); return;
            case ConsoleKey.RightArrow: Hold("Horizontal", 1f); return;
            case ConsoleKey.Escape: Engine.PressKey(KeyCode.Escape); return;
        }
        if (key.KeyChar != '\0') Feed(key.KeyChar);
    }

    /// <summary>A terminal reports no key releases, so an axis key holds its axis for a quarter second.</summary>
    static void Feed(char c)
    {
        // Matches W and w alike; a WASD letter still falls through to TypeText below, so it both
        // steers and counts as a typed cheat letter.
        switch (char.ToLower(c))
        {
            case 'w': Hold("Vertical", 1f); break;
            case 's': Hold("Vertical", -1f); break;
            case 'a': Hold("Horizontal", -1f); break;
            case 'd': Hold("Horizontal", 1f); break;
        }
        // Escape arrives as '\x1b' over piped input and Return as '\n' or '\r'; of all other
        // characters only letters, digits and spaces are typed.
        if (c == '\x1b') Engine.PressKey(KeyCode.Escape);
        else if (c == '\n' || c == '\r') Engine.PressKey(KeyCode.Return);
        else if (char.IsLetterOrDigit(c) || c == ' ') Engine.TypeText(c.ToString());
    }

    static void Hold(string axis, float value)
    {
        Engine.SetAxis(axis, value);
        // Each press moves the release to 0.25 s past the current game time, so repeated presses,
        // such as a key's auto-repeat, keep the axis held without a gap.
        axisUntil[axis] = Time.time + 0.25f;
    }

    /// <summary>
    /// The parent is set first, and position is then a world position, not one relative to the
    /// parent.
    /// </summary>
    static Transform Child(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go.transform;
    }

    static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component, new()
    {
        return Child(name, position, parent).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// MainCamera is the tag Unity's Camera.main looks for, and the AudioListener gives the scene
    /// its listener.
    /// </summary>
    static void MainCamera(Vector3 position)
    {
        Camera cam = Add<Camera>("Main Camera", position);
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<AudioListener>();
    }

    static void BuildTitle()
    {
        MainCamera(new Vector3(0, 1, -10));
        Loader loader = Add<Loader>("Loader", Vector3.zero);
        loader.bubHead = Child("head", Vector3.up, loader.transform);
        loader.buffer = Child("buffer", Vector3.zero, loader.transform);
        loader.textMesh = Add<TextMesh>("title text", Vector3.down, loader.transform);
        loader.textMesh.text = "Press Return";

        // The AudioSource sits on the CheatCoder's own object; the text and its shadow both start
        // two units up, at the same point.
        CheatCoder cheats = Add<CheatCoder>("CheatCoder", Vector3.up * 2);
        cheats.gameObject.AddComponent<AudioSource>();
        cheats.textMesh = Add<TextMesh>("cheat text", Vector3.up * 2, cheats.transform);
        cheats.shadowMesh = Add<TextMesh>("cheat shadow", Vector3.up * 2, cheats.transform);
        // Silent clips; only their lengths in seconds matter to the audio here.
        cheats.goodLetterClip = AudioClip.Create("good letter", 0.2f);
        cheats.badLetterClip = AudioClip.Create("bad letter", 0.2f);
        cheats.successClip = AudioClip.Create("success", 1f);

        // The example's own made-up code table: "ton" makes pickups weighty and says so. A tree per
        // prefix makes "t" and "to" partial codes.
        PalmTree("t");
        PalmTree("to");
        // Each action row becomes one more branch of four coconuts after the hash branch, so this
        // tree has three branches and nine coconuts.
        PalmTree("ton", new[] { "2", "VarShare", "weightyPickups", "-" }, new[] { "6", "-", "-", "heavy hairballs" });
    }

    /// <summary>A palm tree holding one code as CodeChecker reads it: branch 0's coconut is the code's hash, each
    /// later branch one action (type number, class, member, value), a coconut each.</summary>
    static void PalmTree(string code, params string[][] actions)
    {
        PalmTree tree = Add<PalmTree>("palm tree " + code, Vector3.zero);
        tree.TreeSwayed = new PalmTree.SwayEvent();
        // The code's hash goes in as branch 0 through Prepend; for example, PalmTree("t") gets a
        // single branch holding a single coconut.
        tree.Branches = actions.Prepend(new[] { CodeChecker.GetHash(code) })
            .Select(branch => new PalmTree.SwayBranch { Coconuts = branch.Select(text => Coconut(text, tree.transform)).ToArray() })
            .ToArray();
    }

    /// <summary>A coconut whose mesh has one vertex per character, the character's eight bits in uv (bits 0-1), uv2
    /// (bits 2-3) and color (bits 4-7).</summary>
    static Coconut Coconut(string text, Transform tree)
    {
        MeshFilter filter = Add<MeshFilter>("coconut", Vector3.zero, tree);
        // The vertices stay at zero, so only their count matters, and only a character's low eight
        // bits are kept; for example, 'A' (65, binary 01000001) gives uv (1,0), uv2 (0,0) and
        // color (0,0,1,0).
        filter.sharedMesh = new Mesh
        {
            vertices = new Vector3[text.Length],
            uv = text.Select(c => new Vector2(c & 1, c >> 1 & 1)).ToArray(),
            uv2 = text.Select(c => new Vector2(c >> 2 & 1, c >> 3 & 1)).ToArray(),
            colors = text.Select(c => new Color(c >> 4 & 1, c >> 5 & 1, c >> 6 & 1, c >> 7 & 1)).ToArray(),
        };
        return filter.gameObject.AddComponent<Coconut>();
    }

    static void BuildBubsyland()
    {
        // 40 by 40 and 1 high, centred at y -0.5, so its top face is at y 0.
        var ground = Add<BoxCollider>("ground", new Vector3(0, -0.5f, 0));
        ground.size = new Vector3(40, 1, 40);

        // Starts at y 0.5, so the SphereCollider added below, with its default radius of 0.5,
        // rests on the ground's top face.
        var player = Add<Rigidbody>("bubsy", new Vector3(0, 0.5f, 0));
        // VarShare.playerTrans finds the player by this tag.
        player.tag = "Player";
        player.gameObject.AddComponent<SphereCollider>();
        // Gives PlayerVisibility a renderer to switch off and on.
        player.gameObject.AddComponent<MeshRenderer>();
        player.gameObject.AddComponent<PlayerVisibility>();
        Flapp flapp = player.gameObject.AddComponent<Flapp>();
        flapp.flapForce = 3f;
        flapp.flapVec = new Vector3(0, 1, 0.5f);

        MainCamera(new Vector3(0, 3, -3));
        // Found by name: this is the object that MainCamera has just made.
        CamCam cam = GameObject.Find("Main Camera").AddComponent<CamCam>();
        cam.target = player.transform;

        var prefabs = new GameObject("Prefabs");
        // Inactive, so everything under it is inactive too; these objects only serve as prefabs
        // handed to other components.
        prefabs.SetActive(false);
        DialogBox box = Add<DialogBox>("DialogBox", Vector3.zero, prefabs.transform);
        // PhoneLabel's text setter reads this TextMesh; with characterSize 0.1 and the default
        // wrapwidth of 3, a dialog line holds at most 30 characters.
        box.gameObject.AddComponent<TextMesh>().characterSize = 0.1f;
        box.textLabel = box.gameObject.AddComponent<PhoneLabel>();
        box.source = box.gameObject.AddComponent<AudioSource>();
        box.letterClip = AudioClip.Create("letter", 0.05f);
        Add<DialogController>("DialogController", Vector3.zero).dialogBoxPrefab = box;

        CollectionUI ui = Add<CollectionUI>("CollectionUI", Vector3.zero);
        ui.deathPrefab = Child("death effect", Vector3.zero, prefabs.transform).gameObject;
        SpawnEffect spawn = Add<SpawnEffect>("spawn effect", Vector3.zero, prefabs.transform);
        spawn.ex = spawn.transform;
        ui.spawnPrefab = spawn.gameObject;
        var counter = new GameObject("HairBall");
        counter.transform.parent = ui.transform;
        // One tracked collectable, the HairBall counter, whose maxAmount of 3 matches the three
        // pickups made below.
        ui.collectables = new[] { new CollectionUI.ItemInfo { displayObj = counter, maxAmount = 3 } };
        Add<TextMesh>("hairball counter", Vector3.zero, counter.transform);

        // Three trigger pickups one unit apart, at z 2, 3 and 4, in front of the player.
        for (int i = 0; i < 3; i++)
            Add<SphereCollider>("HairBall", new Vector3(0, 0.5f, 2 + i)).isTrigger = true;
        // HairBall is added afterwards by scanning every SphereCollider by name; the player's own
        // collider is skipped because its object is named "bubsy".
        foreach (SphereCollider pickup in UnityEngine.Object.FindObjectsOfType<SphereCollider>())
            if (pickup.name == "HairBall") pickup.gameObject.AddComponent<HairBall>();

        var talk = Add<BoxCollider>("dialog trigger", new Vector3(0, 0.5f, 6));
        talk.isTrigger = true;
        talk.gameObject.AddComponent<DialogTrigger>().text = "What a nice day for a flight over the lake";

        Add<SpawnPoint>("spawn point", new Vector3(0, 0.5f, 0)).autoEnable = true;

        var hazard = Add<BoxCollider>("hazard", new Vector3(0, 0.5f, 9));
        hazard.isTrigger = true;
        // 6 wide, 2 high and 1 deep, so it spans x -3 to 3, y -0.5 to 1.5 and z 8.5 to 9.5.
        hazard.size = new Vector3(6, 2, 1);
        hazard.gameObject.AddComponent<MeshRenderer>();
        hazard.gameObject.AddComponent<ReloadSceneTrigger>();
    }
}
