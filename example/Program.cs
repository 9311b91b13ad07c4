// The start: plays the engine's part. It builds the game's scenes from the game's own components, as
// scene files would hold them, loads the title and runs frames in real time with keys from the terminal.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
    static readonly Dictionary<string, float> axisUntil = new Dictionary<string, float>();

    static void Main()
    {
        Engine.RegisterScene("title", BuildTitle);
        Engine.RegisterScene("bubsyland", BuildBubsyland);
        Engine.LoadScene("title");
        Console.WriteLine("Return starts; arrows or WASD fly, Space flaps, letters type cheat codes, Escape toggles full screen.");

        bool piped = Console.IsInputRedirected;
        var input = new Queue<char>();
        bool inputEnded = false;
        if (piped)
            new Thread(() => { int c; while ((c = Console.In.Read()) >= 0) lock (input) input.Enqueue((char)c); inputEnded = true; }) { IsBackground = true }.Start();

        var texts = new Dictionary<TextMesh, string>();
        string scene = null;
        float nextPosition = 0f, endAt = float.MaxValue;
        var clock = Stopwatch.StartNew();
        while (!Engine.QuitCalled && Time.time < endAt)
        {
            if (piped)
            {
                lock (input) if (input.Count > 0) Feed(input.Dequeue());
                if (inputEnded && input.Count == 0 && endAt == float.MaxValue) endAt = Time.time + 3f;
            }
            else
                while (Console.KeyAvailable) Feed(Console.ReadKey(true));
            foreach (var axis in new List<string>(axisUntil.Keys))
                if (Time.time > axisUntil[axis]) { Engine.SetAxis(axis, 0f); axisUntil.Remove(axis); }

            Engine.RunFrame();

            if (scene != Application.loadedLevelName)
                Console.WriteLine("[scene] " + (scene = Application.loadedLevelName));
            foreach (TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
                if (!texts.TryGetValue(mesh, out string last) || last != mesh.text)
                    Console.WriteLine("[text] " + mesh.name + ": " + (texts[mesh] = mesh.text).Replace("\n", " / "));
            GameObject player = GameObject.Find("bubsy");
            if (player && Time.time >= nextPosition)
            {
                nextPosition = Time.time + 1f;
                Console.WriteLine("[player] " + player.transform.position);
            }
            int wait = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
    }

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
        switch (char.ToLower(c))
        {
            case 'w': Hold("Vertical", 1f); break;
            case 's': Hold("Vertical", -1f); break;
            case 'a': Hold("Horizontal", -1f); break;
            case 'd': Hold("Horizontal", 1f); break;
        }
        if (c == '\x1b') Engine.PressKey(KeyCode.Escape);
        else if (c == '\n' || c == '\r') Engine.PressKey(KeyCode.Return);
        else if (char.IsLetterOrDigit(c) || c == ' ') Engine.TypeText(c.ToString());
    }

    static void Hold(string axis, float value)
    {
        Engine.SetAxis(axis, value);
        axisUntil[axis] = Time.time + 0.25f;
    }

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
    }

    static void BuildBubsyland()
    {
        var ground = Add<BoxCollider>("ground", new Vector3(0, -0.5f, 0));
        ground.size = new Vector3(40, 1, 40);

        var player = Add<Rigidbody>("bubsy", new Vector3(0, 0.5f, 0));
        player.tag = "Player";
        player.useGravity = false;
        player.gameObject.AddComponent<SphereCollider>();
        Flapp flapp = player.gameObject.AddComponent<Flapp>();
        flapp.flapForce = 3f;
        flapp.flapVec = new Vector3(0, 1, 0.5f);

        MainCamera(new Vector3(0, 3, -3));
        CamCam cam = GameObject.Find("Main Camera").AddComponent<CamCam>();
        cam.target = player.transform;

        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        DialogBox box = Add<DialogBox>("DialogBox", Vector3.zero, prefabs.transform);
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
        ui.collectables = new[] { new CollectionUI.ItemInfo { displayObj = counter, maxAmount = 3 } };
        Add<TextMesh>("hairball counter", Vector3.zero, counter.transform);

        for (int i = 0; i < 3; i++)
            Add<SphereCollider>("HairBall", new Vector3(0, 0.5f, 2 + i)).isTrigger = true;
        foreach (SphereCollider pickup in UnityEngine.Object.FindObjectsOfType<SphereCollider>())
            if (pickup.name == "HairBall") pickup.gameObject.AddComponent<HairBall>();

        var talk = Add<BoxCollider>("dialog trigger", new Vector3(0, 0.5f, 6));
        talk.isTrigger = true;
        talk.gameObject.AddComponent<DialogTrigger>().text = "What a nice day for a flight over the lake";

        Add<SpawnPoint>("spawn point", new Vector3(0, 0.5f, 0)).autoEnable = true;

        var hazard = Add<BoxCollider>("hazard", new Vector3(0, 0.5f, 9));
        hazard.isTrigger = true;
        hazard.size = new Vector3(6, 2, 1);
        hazard.gameObject.AddComponent<MeshRenderer>();
        hazard.gameObject.AddComponent<ReloadSceneTrigger>();
    }
}
