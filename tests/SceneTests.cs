/*
 * Drives whole scenes through the World builders and Engine frame stepping: fun-fact windows, the
 * spawn effect, mode-based enabling, the Escaper, chapter titles, and two cutscenes. Each test
 * builds its objects inside Load and then advances time. The assertions cover GUI windows, labels,
 * transforms, lights, render settings and audio. The static usings let tests call Load,
 * RunSeconds, MoveTo and similar helpers without a prefix. One test changes the shared FrameStep,
 * and Dispose resets it after every test, because xUnit creates and disposes a new instance for
 * each test.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static UnityEngine.Engine;
using static World;
using FunFactTrigger = assets.bubscripts.FunFactTrigger;

public class SceneTests : IDisposable
{
    static Vector3 Z(float z) => new Vector3(0, 0, z);

    /// <summary>
    /// This builds a trigger volume at (0,0,z) whose title is the given text and whose body is that
    /// text followed by " body".
    /// </summary>
    static FunFactTrigger Fact(string title, float z)
    {
        var f = Volume<FunFactTrigger>("fact" + z, Z(z));
        (f.Title, f.Body) = (title, title + " body");
        return f;
    }

    [Fact]
    public void FunFactWithTheCheatOnOpensAWindowWithTitleAndBodyThatGrowsToFullSizeAndClosesOnItsX()
    {
        Rigidbody p = null;
        Load(() =>
        {
            MainCamera();
            p = Player();
            Fact("Bubs fact", 5);
            // This turns the fun-facts cheat on, so a plain fact opens when the player enters it.
            VarShare.funFacts = true;
        });
        MoveTo(p, Z(5));
        Assert.Equal("Bubs fact", Windows.Single().title);
        // Right after entry the window is still small, between 16 and 64 wide. One second later it
        // has reached its full 256 by 128.
        Assert.InRange(Windows[0].rect.width, 16f, 64f);
        Assert.Equal(new[] { "Bubs fact body" }, Labels);
        RunSeconds(1f);
        Rect r = Windows.Single().rect;
        Assert.Equal((256f, 128f), (r.width, r.height));
        // The click lands 8 pixels in from the window's top-right corner, where the X is expected.
        Click(new Vector2(r.x + r.width - 8, r.y + 8));
        RunSeconds(0.05f);
        Assert.Empty(Windows);
    }

    [Fact]
    public void FunFactOpensOnlyWithTheCheatOrIgnoreCheatCodeOrByAutoTriggerAfterTwoSecondsWithAnEmptyTitleAsFunFact()
    {
        Rigidbody p = null;
        Load(() =>
        {
            MainCamera();
            p = Player();
            Fact("plain", 5);
            Fact("ignore", 10).IgnoreCheatCode = true;
            // This auto-trigger fact sits at z 100, which the player never reaches, so it can only
            // open through its timer.
            Fact("", 100).AutoTrigger = true;
        });
        MoveTo(p, Z(5));
        // With the cheat off, the plain fact at z 5 opens nothing. The fact at z 10 opens anyway
        // because it ignores the cheat setting.
        Assert.Empty(Windows);
        MoveTo(p, Z(10));
        Assert.Equal("ignore", Windows.Single().title);
        RunSeconds(1.7f);
        Assert.Single(Windows);
        RunSeconds(0.2f);
        // The timed window appears between 1.7 and 1.9 s of added running. Its empty title is
        // shown as "Fun Fact".
        Assert.Equal(new[] { "ignore", "Fun Fact" }, Windows.Select(x => x.title));
    }

    [Fact]
    public void SpawnEffectGrowsSpinsShrinksAfterThreeSecondsAndDestroysItself()
    {
        SpawnEffect e = null;
        Transform ex = null;
        Load(() =>
        {
            e = Add<SpawnEffect>("SpawnEffect");
            e.ex = ex = Obj("ex", default, e.transform);
        });
        RunSeconds(1f);
        // At 1 s the child effect is at full size, between 1 and 1.1.
        Assert.InRange(ex.localScale.x, 1f, 1.1f);
        Quaternion q = ex.rotation;
        RunSeconds(2f);
        Assert.True(Quaternion.Angle(q, ex.rotation) > 1f);
        q = ex.rotation;
        RunSeconds(0.1f);
        // After 3 s the spin has stopped. The rotation stays the same over the next 0.1 s, and the
        // size has not yet started to shrink.
        Assert.Equal(q, ex.rotation);
        Assert.InRange(ex.localScale.x, 1f, 1.1f);
        RunSeconds(0.25f);
        Assert.InRange(ex.localScale.x, 0.01f, 0.5f);
        RunSeconds(0.3f);
        // By 3.35 s the scale has dropped to between 0.01 and 0.5. By 3.65 s both the effect and
        // its child are destroyed.
        Assert.True(!e && !ex);
    }

    [Fact]
    public void EnableByModeKeepsItsObjectAndComponentsOnOnlyInItsMode()
    {
        EnableByMode on = null, off = null;
        WeaponManager a = null, b = null;
        Load(() =>
        {
            // The mode is set inside Load before the components are added, so the mode is already
            // set before the components' own start-up runs.
            VarShare.currentMode = BubsyMode.Cyberworld;
            (a, b, on, off) = (Add<WeaponManager>("a"), Add<WeaponManager>("b"), Add<EnableByMode>("on"), Add<EnableByMode>("off"));
            (a.enabled, on.mode, on.onComponents, off.mode, off.onComponents) = (false, BubsyMode.Cyberworld, new[] { a }, BubsyMode.BubsyLand, new[] { b });
        });
        // The component "a" starts disabled and is switched on because its EnableByMode matches
        // the current mode. "b" is disabled and its object deactivated because its mode differs.
        Assert.True(on.gameObject.activeSelf && a.enabled);
        Assert.False(off.gameObject.activeSelf || b.enabled);
    }

    [Fact]
    public void EscaperTogglesFullScreenOnEscapeAndOnlyTheFirstCopySurvivesLoads()
    {
        // This resets Escaper's private static _hasInit by reflection, so an earlier test cannot
        // leave it set.
        typeof(Escaper).GetField("_hasInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        Escaper first = null;
        Load(() => first = Add<Escaper>("Escaper"));
        bool full = Screen.fullScreen;
        PressKey(KeyCode.Escape);
        RunFrame();
        Assert.Equal(!full, Screen.fullScreen);
        RegisterScene("next", () => Add<Escaper>("Escaper"));
        LoadScene("next");
        RunFrame();
        PressKey(KeyCode.Escape);
        RunFrame();
        // After the second scene loads, one Escape press flips full screen back exactly once. Only
        // the first Escaper is left, which means the second copy removed itself.
        Assert.Equal(full, Screen.fullScreen);
        Assert.Same(first, UnityEngine.Object.FindObjectsOfType<Escaper>().Single());
    }

    [Fact]
    public void ChapterTitleShrinksTheChapterAndTitleTextsAfterThreeAndAHalfSecondsThenDestroysItself()
    {
        GUIText c = null, t = null;
        ChapterTitle title = null;
        Load(() =>
        {
            (c, t, title) = (Add<GUIText>("Chapter_text"), Add<GUIText>("Title_text"), Add<ChapterTitle>("ChapterTitle"));
            (c.fontSize, t.fontSize) = (40, 60);
        });
        RunSeconds(3.4f);
        // Both sizes stay at 40 and 60 through 3.4 s.
        Assert.Equal((40, 60), (c.fontSize, t.fontSize));
        RunSeconds(1.6f);
        // By 5 s both texts are at about half size: 40 becomes 18 to 21 and 60 becomes 28 to 31.
        // The object is destroyed by 6.5 s.
        Assert.InRange(c.fontSize, 18, 21);
        Assert.InRange(t.fontSize, 28, 31);
        Assert.True(title);
        RunSeconds(1.5f);
        Assert.True(!title);
    }

    [Fact]
    public void MemoryCutsceneHidesThePlayerDarkensTheLightsPlaysMusicFadesTheSpotlightShowsEachLineOverItsActorThenRestoresAndSwapsTheExitDoor()
    {
        ApplebeesRetrospective a = null;
        Light sun = null;
        AudioSource amb = null;
        Color gray = Color.gray;
        // Each shot has its own text and actor, and every shot uses the same time vector.
        CutsceneShot Shot(string s, ApplebeesRetrospective.CutsceneActor who) => new CutsceneShot { text = s, time = new Vector2(1, 0.5f), actor = who };
        Load(() =>
        {
            Dialogs();
            a = Add<ApplebeesRetrospective>("Memory");
            (a.player, a.playerCamera, a.cutsceneCamera) = (Player().gameObject, MainCamera(Z(-10)).gameObject, MainCamera(Z(-20)).gameObject);
            (a.bubsyDialogBoxTransform, a.adultBubsyDialogTransform, a.cutsceneSpotlight) = (Obj("kid"), Obj("adult"), Add<Light>("spot"));
            (a.cutsceneSpotlight.intensity, a.cutsceneHolder, a.exitDoor, a.setOnAfterCutscene) = (2, Obj("holder").gameObject, Obj("door").gameObject, Obj("open").gameObject);
            (a.bgm, a.afterSound) = (AudioClip.Create("bgm", 5), AudioClip.Create("after", 1));
            // Actor 0 is expected over bubsyDialogBoxTransform, and AdultBubsy over
            // adultBubsyDialogTransform.
            a.shotlist = new[] { Shot("I remember", 0), Shot("so long ago", ApplebeesRetrospective.CutsceneActor.AdultBubsy) };
            sun = Add<Light>("sun");
            amb = Add<AudioSource>("Ambience");
            amb.volume = 0.5f;
            RenderSettings.ambientLight = gray;
        });
        RunFrame();
        a.PlayCutscene();
        RunFrame();
        Assert.False(a.player.activeSelf || sun.enabled);
        // On start the ambient light goes to black, the spotlight drops from 2 to 0 and the
        // ambience volume drops from 0.5 to 0. A separate "BGM" object plays the music.
        Assert.Equal((Color.black, 0f, 0f), (RenderSettings.ambientLight, a.cutsceneSpotlight.intensity, amb.volume));
        Assert.True(GameObject.Find("BGM").GetComponent<AudioSource>().isPlaying);
        RunSeconds(3.25f);
        // After 3.25 s the spotlight has faded back up to about 1.
        Assert.InRange(a.cutsceneSpotlight.intensity, 0.8f, 1.2f);
        // This finds the dialog box showing the given line and returns the transform it follows.
        Func<string, Transform> over = t => UnityEngine.Object.FindObjectsOfType<DialogBox>().Single(b => b.wantedText == t).target;
        RunSeconds(3.5f);
        Assert.Same(a.bubsyDialogBoxTransform, over("I remember"));
        RunSeconds(1.5f);
        Assert.Same(a.adultBubsyDialogTransform, over("so long ago"));
        Assert.False(a.setOnAfterCutscene.activeSelf);
        RunSeconds(1.5f);
        Assert.True(a.player.activeSelf && a.playerCamera.activeSelf && sun.enabled && a.setOnAfterCutscene.activeSelf);
        Assert.False(a.exitDoor.activeSelf || a.cutsceneHolder.activeSelf || GameObject.Find("BGM"));
        // Ambient light comes back to the saved gray, but the ambience volume returns to 1 rather
        // than its earlier 0.5. The player camera is back at z -10.
        Assert.Equal((gray, 1f, Z(-10)), (RenderSettings.ambientLight, amb.volume, a.playerCamera.transform.position));
        Assert.Empty(Exceptions);
    }

    public void Dispose() => FrameStep = 1f / 60;

    [Fact]
    public void FinalCutscenePlaysTheWholeSequenceEasingTheCameraOnToTheFightAndLoadsTheEndingCardAfterTheSong()
    {
        // This test steps at 30 frames per second, and Dispose restores 60 afterwards.
        FrameStep = 1f / 30;
        ToStoneCutscene c = null;
        Camera m = null;
        CamCam cc = null;
        Rigidbody gib = null;
        Load(() =>
        {
            Dialogs();
            m = MainCamera();
            m.gameObject.AddComponent<AudioListener>();
            c = Add<ToStoneCutscene>("cut");
            // This fills every public field of ToStoneCutscene by its type. Transforms get new
            // objects, GameObjects get inactive objects, AudioClips get 1-second clips, and
            // AudioSources get a non-autoplaying source. Fields of any other type stay null until
            // they are set below.
            foreach (var f in typeof(ToStoneCutscene).GetFields())
            {
                // The position comes from the name's length and its last character mod 5, which
                // spreads the fields' objects over the x and y axes.
                Transform o = Obj(f.Name, new Vector3(f.Name.Length, f.Name[^1] % 5, 0));
                Type t = f.FieldType;
                o.gameObject.SetActive(t != typeof(GameObject));
                object v = t == typeof(Transform) ? o : t == typeof(GameObject) ? o.gameObject : t == typeof(AudioClip) ? AudioClip.Create(f.Name, 1)
                    : t == typeof(AudioSource) ? o.gameObject.AddComponent<AudioSource>() : null;
                // boysAreBack gets a 26-second clip, which sets the 26-second ending time checked
                // at the end.
                if (v is AudioSource a) (a.clip, a.playOnAwake) = (AudioClip.Create(f.Name, f.Name == "boysAreBack" ? 26 : 1), false);
                if (v != null) f.SetValue(c, v);
            }
            (cc = Add<CamCam>("rig")).target = c.gameplayBubsy;
            c.cam01 = Add<Camera>("cam01", Z(-5));
            c.cam01.fieldOfView = 40;
            c.cam03.position = new Vector3(3, 2, -6);
            c.cam03.rotation = Quaternion.Euler(10, 20, 0);
            gib = Add<BoxCollider>("gib").gameObject.AddComponent<Rigidbody>();
            // The floor's top face is at -1.5, so the 1-unit gib box comes to rest with its centre
            // at y -1.
            Add<BoxCollider>("floor", Vector3.down * 2).size = new Vector3(50, 1, 50);
            (c.stonesR, c.stones) = (new[] { gib }, new[] { Obj("stone").gameObject });
            (c.fadeToWhite, c.fadeToBlack, c.mirrorBubsyTalkPoints) = (Add<MeshRenderer>("white"), Add<MeshRenderer>("black"), new[] { c.cam07 });
            Add<Rigidbody>("shard", default, c.shatteredGlass).useGravity = false;
            Transform arm = Obj("arm");
            // All guns share one arm with a three-level child chain: a, then b, then c.
            Obj("c", default, Obj("b", default, Obj("a", default, arm)));
            // Each gun starts on an inactive object with its own AudioSource.
            T Gun<T>() where T : Component, new() { var g = Add<T>("gun"); g.gameObject.SetActive(false); g.gameObject.AddComponent<AudioSource>(); return g; }
            UziGun U() { var u = Gun<UziGun>(); (u.rightArm, u.shotSounds, u.renderers) = (arm, new[] { c.gunCok }, new MeshRenderer[0]); return u; }
            KatanaGun K() { var k = Gun<KatanaGun>(); (k.leftArm, k.swing) = (arm, c.gunCok); return k; }
            var r = Gun<RPGGun>();
            (r.rightArm, r.rocket, r.renderers, c.rpg) = (arm, Obj("rocket"), new MeshRenderer[0], r.gameObject);
            (c.uzi, c.zuzi2, c.katanana, c.zkatana2) = (U().gameObject, U(), K().gameObject, K());
        });
        c.GoTime();
        RunFrame();
        Assert.False(cc.enabled || c.gameplayBubsy.gameObject.activeSelf);
        // The main camera takes cam01's position and its field of view of 40.
        Assert.Equal((Z(-5), 40f), (m.transform.position, m.fieldOfView));
        Until(() => c.cheer.isPlaying);
        RunSeconds(10);
        // Ten seconds after the cheer starts, the camera sits 2.5 units short of cam02 along z.
        Assert.True(Vector3.Distance(c.cam02.position - Z(2.5f), m.transform.position) < 0.1f);
        Until(() => c.sting.isPlaying);
        Vector3 p0 = m.transform.position;
        RunSeconds(0.75f);
        // Linear motion over the 1.55 s measured here would cover about 48% by 0.75 s. Covering 85
        // to 92% shows that the move eases out. By 1.55 s the camera is exactly on cam03.
        Assert.InRange(Vector3.Distance(p0, m.transform.position) / Vector3.Distance(p0, c.cam03.position), 0.85f, 0.92f);
        RunSeconds(0.8f);
        Assert.Equal(c.cam03.position, m.transform.position);
        Assert.True(Quaternion.Angle(c.cam03.rotation, m.transform.rotation) < 0.1f);
        Until(() => c.boysAreBack.isPlaying);
        float t0 = Time.time;
        Assert.Equal(-1, gib.transform.position.y, 2);
        RunSeconds(6);
        // Six seconds into the song the camera is aimed at the gib to within 5 degrees.
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(gib.transform.position - m.transform.position), m.transform.rotation) < 5);
        Until(() => c.darkbubsy.activeSelf);
        // The dark Bubsy appears 24 to 24.2 s after the song starts, and the guns are then set to
        // fire on their own.
        Assert.InRange(Time.time - t0, 24f, 24.2f);
        Assert.True(c.uzi.GetComponent<UziGun>().overrideFire && c.zkatana2.overrideFire && c.makeBubsyControl.activeSelf);
        Until(() => Application.loadedLevelName == "TextCard_Ending");
        // The ending card loads at 26 to 26.2 s, when the 26-second song has finished.
        Assert.InRange(Time.time - t0, 26f, 26.2f);
        Assert.Empty(Exceptions);
    }
}
