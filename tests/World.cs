using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes through the engine's host API, as Unity loads a scene file: objects made and their
/// fields set by the builder before any Awake. Game statics live on between tests as between scenes.
/// </summary>
static class World
{
    static World()
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt");
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
    }

    /// <summary>A new start: clears the world and VarShare, registers the scene, and the game's other scenes as empty
    /// ones, and loads it.</summary>
    public static void Load(Action build, string name = "test")
    {
        Engine.Clear();
        VarShare.currentMode = BubsyMode.Normal;
        VarShare.gunMode = VarShare.isoBubsy = VarShare.weightyPickups = VarShare.timerMode = false;
        VarShare.ghostDadMode = VarShare.funFacts = VarShare.roguelikeMode = false;
        VarShare.multiBubs = 0;
        foreach (string scene in new[] { "bubsyland", "Level2Grave", "bees", "credits", "TextCard_Ending" })
            Engine.RegisterScene(scene, () => { });
        Engine.RegisterScene(name, build);
        Engine.LoadScene(name);
    }

    public static Transform Obj(string name, Vector3 position = default, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go.transform;
    }

    public static T Add<T>(string name, Vector3 position = default, Transform parent = null) where T : Component, new()
    {
        return Obj(name, position, parent).gameObject.AddComponent<T>();
    }

    /// <summary>The player: tagged Player, a body without gravity and a sphere collider.</summary>
    public static Rigidbody Player(string name = "bubsy", Vector3 position = default)
    {
        Rigidbody body = Add<Rigidbody>(name, position);
        body.tag = "Player";
        body.useGravity = false;
        body.gameObject.AddComponent<SphereCollider>();
        return body;
    }

    /// <summary>A box volume, a trigger unless said otherwise.</summary>
    public static T Volume<T>(string name, Vector3 position, bool trigger = true) where T : Component, new()
    {
        BoxCollider box = Add<BoxCollider>(name, position);
        box.isTrigger = trigger;
        return box.GetComponent<T>() ?? box.gameObject.AddComponent<T>();
    }

    public static Camera MainCamera(Vector3 position = default)
    {
        Camera cam = Add<Camera>("Main Camera", position);
        cam.tag = "MainCamera";
        return cam;
    }

    /// <summary>A DialogController whose dialog-box prefab is kept under an inactive object.</summary>
    public static DialogController Dialogs()
    {
        Transform prefabs = Obj("Prefabs");
        prefabs.gameObject.SetActive(false);
        DialogBox box = Add<DialogBox>("DialogBox", default, prefabs);
        box.gameObject.AddComponent<TextMesh>().characterSize = 0.1f;
        box.textLabel = box.gameObject.AddComponent<PhoneLabel>();
        box.source = box.gameObject.AddComponent<AudioSource>();
        box.letterClip = AudioClip.Create("letter", 0.05f);
        DialogController controller = Add<DialogController>("DialogController");
        controller.dialogBoxPrefab = box;
        return controller;
    }

    /// <summary>Runs frames until done holds (at most 9000), and asserts that it does.</summary>
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 9000 && !done(); i++) Engine.RunFrame();
        Assert.True(done());
    }

    /// <summary>What the action writes to standard error, where the engine's errors go.</summary>
    public static string Errors(Action action)
    {
        TextWriter err = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { action(); }
        finally { Console.SetError(err); }
        return log.ToString();
    }

    public static AudioClip Clip => AudioClip.Create("c", 1);

    /// <summary>Moves the player to a point and runs frames so that the physics step sees it there.</summary>
    public static void MoveTo(Component player, Vector3 position, float seconds = 0.1f)
    {
        player.transform.position = position;
        Engine.RunSeconds(seconds);
    }
}
