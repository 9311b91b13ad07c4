/*
 * Tests the title Loader, typed cheat codes through CheatCoder and CodeChecker, CodeEngine
 * actions, and the palm tree sway system. Cheat codes are stored as palm trees: Code builds a tree
 * whose first branch holds the code's hash and whose later branches each hold one action. Each
 * coconut's mesh carries one character per vertex. Table swaps CodeChecker's private static
 * lookup, so a test can start from null or from an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using assets;
using UnityEngine;
using Xunit;

public class TitleAndCheatTests
{
    /// <summary>
    /// This is the target of an assembly-qualified field-setting action in the CodeEngine test.
    /// </summary>
    public static float Speed { get; set; }

    static void Table(object table) => typeof(CodeChecker).GetField("_lookup", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, table);

    // One vertex per character, its sway bits spread over uv, uv2 and color as Coconut reads them.
    static Coconut Nut(string s)
    {
        // The bit layout is bits 0 and 1 in uv, bits 2 and 3 in uv2, and bits 4 to 7 in color
        // rgba, so only the low 8 bits of a character are kept. For example 'C' (67) becomes uv
        // (1,1), uv2 (0,0) and color (0,0,1,0).
        var f = World.Add<MeshFilter>("nut");
        f.sharedMesh = new Mesh
        {
            vertices = new Vector3[s.Length],
            uv = s.Select(c => new Vector2(c & 1, c >> 1 & 1)).ToArray(),
            uv2 = s.Select(c => new Vector2(c >> 2 & 1, c >> 3 & 1)).ToArray(),
            colors = s.Select(c => new Color(c >> 4 & 1, c >> 5 & 1, c >> 6 & 1, c >> 7 & 1)).ToArray(),
        };
        return f.gameObject.AddComponent<Coconut>();
    }

    static PalmTree Tree(params string[][] branches)
    {
        // Each string array becomes one SwayBranch holding one coconut per string.
        var tree = World.Add<PalmTree>("palm");
        tree.TreeSwayed = new PalmTree.SwayEvent();
        tree.Branches = branches.Select(b => new PalmTree.SwayBranch { Coconuts = b.Select(Nut).ToArray() }).ToArray();
        return tree;
    }

    // A made-up code: its hash, then one branch per action "type class member value".
    static void Code(string code, params string[] actions) =>
        Tree(actions.Select(a => a.Split(' ', 4)).Prepend(new[] { CodeChecker.GetHash(code) }).ToArray());

    static CheatCoder CheatScene()
    {
        CheatCoder coder = null;
        // This clears the lookup before the scene loads, so no table from an earlier test remains.
        Table(null);
        World.Load(() =>
        {
            // "x" and "xy" are registered with no actions. The checker assertions later still
            // count "xy" only as partial.
            Code("x"); Code("xy");
            Code("xyz", "2 VarShare funFacts -", "1 VarShare currentMode BubsyLand");
            // Splitting into at most four parts keeps "hello there" whole as the action's value.
            Code("q", "6 - - hello there");
            coder = World.Add<CheatCoder>("cheats");
            coder.gameObject.AddComponent<AudioSource>();
            coder.textMesh = World.Add<TextMesh>("text");
            coder.shadowMesh = World.Add<TextMesh>("shadow");
            coder.goodLetterClip = AudioClip.Create("good", 1);
            coder.badLetterClip = AudioClip.Create("bad", 1);
            coder.successClip = AudioClip.Create("win", 1);
        });
        return coder;
    }

    static void Key(string letters)
    {
        // Each letter gets its own frame, unlike the TypeText calls below that send several
        // characters in one frame.
        foreach (char c in letters) { Engine.TypeText(c.ToString()); Engine.RunFrame(); }
    }

    [Fact]
    public void LoaderTurnsTheBufferTowardTheMouseAndReturnLoadsBubsyland()
    {
        Transform buffer = null;
        World.Load(() => { World.MainCamera(); World.Add<Loader>("loader").buffer = buffer = World.Obj("buffer", new Vector3(0, 0, -1)); }, "title");
        Engine.SetMousePosition(new Vector2(1280, 720));
        Engine.RunFrame();
        // With the mouse at the top right, the buffer turns right and up. With the mouse at the
        // origin, it turns left and down.
        Assert.True(buffer.forward.x > 0.2f && buffer.forward.y > 0.1f);
        Engine.SetMousePosition(Vector2.zero);
        Engine.RunFrame();
        Assert.True(buffer.forward.x < -0.2f && buffer.forward.y < -0.1f);
        Assert.Equal("title", Application.loadedLevelName);
        Engine.PressKey(KeyCode.Return);
        Engine.RunFrame();
        Assert.Equal("bubsyland", Application.loadedLevelName);
    }

    [Fact]
    public void CheatCoderTurnsGreenOnEachGoodLetterWithItsPitchAndRunsTheCompletedCodeInBlue()
    {
        CheatCoder coder = CheatScene();
        AudioSource source = coder.GetComponent<AudioSource>();
        Key("X");
        // Uppercase input is shown in lowercase, green, together with the good-letter clip.
        Assert.Equal(("x", Color.green), (coder.textMesh.text, coder.textMesh.color));
        Assert.Equal((coder.goodLetterClip, 1.90625f, true), (source.clip, source.pitch, source.isPlaying));
        Key("yz");
        Assert.Equal(("xyz", "xyz", Color.blue), (coder.textMesh.text, coder.shadowMesh.text, coder.textMesh.color));
        // Finishing "xyz" runs both of its actions, one on funFacts and one on currentMode.
        Assert.Equal((true, BubsyMode.BubsyLand), (VarShare.funFacts, VarShare.currentMode));
        Assert.Equal((coder.successClip, 1.9375f), (source.clip, source.pitch));
    }

    [Fact]
    public void CheatCoderShowsReturnTextKeepsARedTrailOfTwelveAndTheCheckerSortsBadPartialAndCompleteInput()
    {
        CheatCoder coder = CheatScene();
        Key("q");
        Assert.Equal(("hello there", Color.blue), (coder.textMesh.text, coder.textMesh.color));
        Key("x");
        Engine.TypeText("k!");
        Engine.RunFrame();
        // "xk" matches no code, so the text turns red and shows the wrong letter. The "!" is
        // dropped.
        Assert.Equal(("k", Color.red), (coder.textMesh.text, coder.textMesh.color));
        Engine.TypeText("lmnopqrstuvwxy");
        Engine.RunFrame();
        // The red trail "klmnopqrstuvwxy" is 15 letters long, and only its last 12 are shown.
        Assert.Equal("nopqrstuvwxy", coder.textMesh.text);
        Key("x");
        // A good first letter after the red trail starts a new green entry.
        Assert.Equal(("x", Color.green), (coder.textMesh.text, coder.textMesh.color));
        Assert.Equal((true, false, false), (CodeChecker.IsRawInputBad("xz"), CodeChecker.IsRawInputBad("xy"), CodeChecker.IsRawInputBad("xyz")));
        Assert.Equal((false, true, false), (CodeChecker.IsRawInputPartial("xz"), CodeChecker.IsRawInputPartial("xy"), CodeChecker.IsRawInputPartial("xyz")));
        Assert.Equal((false, false, true), (CodeChecker.IsRawInputComplete("xz"), CodeChecker.IsRawInputComplete("xy"), CodeChecker.IsRawInputComplete("xyz")));
    }

    [Fact]
    public void ExecuteCodeActionSetsFieldsByTheirTypeTogglesBoolsAndOnlyLogsAnUnknownAction()
    {
        static void Run(CodeEngine.ActionType type, string cls, string member, string value) =>
            CodeEngine.ExecuteCodeAction(new CodeEngine.CodeAction { _Type = type, _TargetClass = cls, _TargetProperty = member, _Value = value });
        var set = CodeEngine.ActionType.SetField;
        VarShare.gunMode = false;
        // Setting gunMode and then toggling it leaves it false. The later calls parse "3" as an
        // int, "Cyberworld" as the enum and "2.5" as a float.
        Run(set, "VarShare", "gunMode", "True");
        Run(CodeEngine.ActionType.ToggleField, "VarShare", "gunMode", "");
        Run(set, "VarShare", "multiBubs", "3");
        Run(set, "VarShare", "animName", "wave");
        Run(set, "VarShare", "currentMode", "Cyberworld");
        // The class is given by its assembly-qualified name, so a static property on this test
        // class can be set too.
        Run(set, "TitleAndCheatTests, Tests", "Speed", "2.5");
        Assert.Equal((false, 3, "wave", BubsyMode.Cyberworld, 2.5f), (VarShare.gunMode, VarShare.multiBubs, VarShare.animName, VarShare.currentMode, Speed));
        string log = World.Errors(() => Run(CodeEngine.ActionType.None, "VarShare", "multiBubs", "9"));
        // The None action changes nothing and only logs a message that names it.
        Assert.Equal(3, VarShare.multiBubs);
        Assert.Contains("None", log);
        // Console output is captured so the URL call's output can be checked, and the original
        // writer is restored in finally.
        TextWriter output = Console.Out; var opened = new StringWriter(); Console.SetOut(opened);
        try { Run(CodeEngine.ActionType.OpenYoutube, "", "", "https://video.example/watch"); }
        finally { Console.SetOut(output); }
        Assert.Contains("OpenURL: https://video.example/watch", opened.ToString());
    }

    [Fact]
    public void PalmTreeSwaysCoconutMeshesIntoTypesByBranchAddsTheWeatherAndTheWindZoneSendsThreeMessages()
    {
        PalmTree tree = null;
        SwayWindZone zone = null;
        List<List<Coconut.SwayControl>> sways = null;
        // An empty table takes the place of codes, because this test builds trees that are not
        // codes.
        Table(new Dictionary<string, List<CodeEngine.CodeAction>>());
        World.Load(() =>
        {
            // Swayed in the tree's Awake, before its coconuts wake.
            tree = Tree(new[] { "AB" }, new[] { "C", "\u00ff\0" });
            tree.SwayOnAwake = true;
            tree.TreeSwayed.AddListener(s => sways = s);
            zone = World.Add<SwayWindZone>("wind");
            zone.SwayEvent = new SwayWindZone.SwayMessageEvent();
        });
        string Text(Coconut.SwayControl s) => new string(s.swayTypes.Select(t => (char)t).ToArray());
        // Each coconut's swayTypes, cast back to characters, reproduces its string, grouped by
        // branch.
        Assert.Equal(new[] { "AB", "C|\u00ff\0" }, sways.Select(b => string.Join("|", b.Select(Text))));
        tree.CurrentWeather = Coconut.WeatherType.Breeze | Coconut.WeatherType.Hail;
        tree.ApplyCurrentWeather();
        string[] said = null;
        zone.SwayEvent.AddListener((a, b, c) => said = new[] { a, b, c });
        zone.ApplySwaying(new[] { sways[0][0], sways[1][0], sways[1][1] });
        // The three messages differ from the strings the controls started with, which shows that
        // the weather was applied before the zone sent them.
        Assert.Equal(new[] { "ac", "c", "\u00ff!" }, said);
    }
}
