/*
 * Exercises the game's world objects in scenes built through World.Load, whose builder lambda sets
 * each component's fields before the scene loads. After the load, each test drives time with
 * RunFrame, RunSeconds, MoveTo or Until, then asserts positions, velocities, audio state or the
 * loaded scene's name. Each test begins with World.Load, which clears the engine and resets the
 * VarShare flags. The one value a test carries across loads is the saved ghostLevel pref, whose
 * prefs file World's static constructor deletes once per process. Probe, Src and At are helpers
 * shared by several tests.
 */
using UnityEngine;
using Xunit;
using assets.bubscripts;

public class WorldObjectTests
{
    /// <summary>
    /// Probe counts IsHittingFan messages so the Fan test can check how many arrive; in the crate
    /// test it only stands in as cam2, where its enabled flag is read.
    /// </summary>
    public class Probe : MonoBehaviour { public int fan; void IsHittingFan() => fan++; }
    /// <summary>
    /// The clip loops and does not play on awake, so a later isPlaying shows a play started by the
    /// code under test.
    /// </summary>
    static AudioSource Src(Component c) { var s = c.gameObject.AddComponent<AudioSource>(); s.clip = World.Clip; s.loop = true; s.playOnAwake = false; return s; }
    /// <summary>
    /// Scene names are those World.Load registers: "test" by default, plus the game's other scenes
    /// as empty ones.
    /// </summary>
    static bool At(string scene) => Application.loadedLevelName == scene;

    [Fact]
    public void BreakOnGroundBreaksOnTheBreakerRevealsBubsThenSwitchesCameras()
    {
        // These are assigned inside the builder, which runs during World.Load, so they are set
        // before any assert below.
        BreakOnGround b = null; PlayerVisibility bubs = null; Probe cam2 = null; MeshRenderer look = null; CoffCam cam1 = null; Transform piece = null; AudioSource music = null;
        World.Load(() => {
            music = Src(World.MainCamera()); World.Dialogs();
            // cam2 and the bubs renderer start disabled so that the later switch and reveal show
            // up in their enabled flags.
            cam1 = World.Add<CoffCam>("cam1"); (cam2 = World.Add<Probe>("cam2")).enabled = false; bubs = World.Add<PlayerVisibility>("bubs");
            (look = bubs.gameObject.AddComponent<MeshRenderer>()).enabled = false;
            // With gravity off, the crate goes only where MoveTo puts it.
            b = World.Add<BreakOnGround>("crate"); Src(b); b.gameObject.AddComponent<Rigidbody>().useGravity = false; b.gameObject.AddComponent<BoxCollider>();
            piece = World.Obj("piece", default, b.transform);
            b.breakerName = "Ground"; b.destroyTimer = .5f; b.cam1 = cam1; b.cam2 = cam2; b.bubs = bubs;
            // Rock sits at x=5 but is not named breakerName, so touching it must not break the
            // crate; Ground at x=10 is.
            World.Add<BoxCollider>("Rock", Vector3.right * 5); World.Add<BoxCollider>("Ground", new Vector3(10, -1, 0));
        });
        // At the Rock, the piece is still a child of the crate.
        World.MoveTo(b, Vector3.right * 5); Assert.Same(b.transform, piece.parent);
        World.MoveTo(b, Vector3.right * 10);
        // After the break: the piece is detached and has its own Rigidbody, bubs is shown at the
        // crate's spot (10,0,0), and cam1 is enabled and follows bubs.
        Assert.True(piece.parent == null && piece.GetComponent<Rigidbody>() && look.enabled && cam1.enabled && cam1.target == bubs.transform && bubs.transform.position == Vector3.right * 10);
        // destroyTimer is .5, so the pieces are gone half a second after the break.
        Engine.RunSeconds(.5f); Assert.False(piece);
        // The switch still comes a second after the break, though the pieces went before it; then the crate goes.
        Engine.RunSeconds(.5f);
        // Once cam2 has taken over, the music on the main camera plays and a DialogBox targets
        // bubs.
        var box = Object.FindObjectOfType<DialogBox>(); Assert.True(!cam1.enabled && cam2.enabled && music.isPlaying && box.target == bubs.transform && !b);
        Assert.Equal("What a wild ride. Im finally an adult", box.wantedText);
    }

    [Fact]
    public void CoffinSteersAfterTheDelayRollsHoldsTheCameraAndCopiesOutsideHell()
    {
        Coffin c = null; Rigidbody rb = null;
        World.Load(() => {
            // The camera starts 50 units back; inputDelay is .5 s.
            World.MainCamera(Vector3.back * 50); c = World.Add<Coffin>("coffin"); World.Obj("Trail", default, c.transform); Src(c).loop = false; c.inputDelay = .5f;
            (rb = c.gameObject.AddComponent<Rigidbody>()).constraints = RigidbodyConstraints.FreezeAll; c.gameObject.AddComponent<BoxCollider>();
            // The ground's top face is at y = -1, so the unit box of the coffin should come to
            // rest with its centre at -.5.
            World.Add<BoxCollider>("ground", Vector3.down * 1.5f).size = new Vector3(50, 1, 50);
        });
        // Both axes are held from the start, yet for .4 s, inside the .5 s delay, the coffin must
        // not move.
        Engine.SetAxis("Horizontal", 1); Engine.SetAxis("Vertical", 1); Engine.RunSeconds(.4f); Assert.True(!c.canInput && c.transform.position == Vector3.zero && rb.velocity == Vector3.zero);
        // Though it started 50 units back, the camera is expected 10 units from the coffin.
        Assert.Equal(10, (Camera.main.transform.position - c.transform.position).magnitude, 3);
        Engine.RunSeconds(.5f);
        Assert.Equal(-.5f, c.transform.position.y, 2);
        // Past the delay, with both axes at 1: input is on, the sound plays, the coffin has turned
        // on y and moves in +x and +z.
        var s = c.GetComponent<AudioSource>(); Assert.True(c.canInput && rb.constraints == 0 && s.isPlaying && c.transform.eulerAngles.y > 1 && rb.velocity.x > 0 && rb.velocity.z > 0);
        // Raised to y=30, the sound stops within one frame.
        c.transform.position = Vector3.up * 30; Engine.RunFrame(); Assert.False(s.isPlaying);
        foreach (var scene in new[] { "hell", "x" })
        {
            World.Load(() => { VarShare.multiBubs = 2; World.MainCamera(); World.Obj("Trail", default, World.Add<Coffin>("c").transform); }, scene);
            // With multiBubs = 2, "hell" keeps a single coffin; any other scene has the original
            // plus two, 3 in all.
            Assert.Equal(scene == "hell" ? 1 : 3, Object.FindObjectsOfType<Coffin>().Length);
        }
    }

    [Fact]
    public void FlappFlapsTurnsEasesOnTheGroundAndScalesByTheGhostLevel()
    {
        Flapp f = null; Rigidbody rb = null;
        World.Load(() => {
            // ghostLevel 4 with gremlin and ghostDadMode; after one frame the starting scale of 2
            // is expected to be .8.
            PlayerPrefs.SetInt("ghostLevel", 4); VarShare.currentMode = BubsyMode.gremlin; VarShare.ghostDadMode = true;
            f = World.Add<Flapp>("flapp", Vector3.up * 200); f.transform.localScale = Vector3.one * 2; f.flapForce = 50; f.flapVec = Vector3.up;
            (rb = f.gameObject.AddComponent<Rigidbody>()).useGravity = false;
            World.Add<BoxCollider>("ground").size = new Vector3(50, 1, 50);
        });
        Engine.RunFrame(); Assert.Equal(.8f, f.transform.localScale.x, 4);
        // Space and Horizontal held for .5 s: the flapper should face 90 degrees on y and rise at
        // 1 unit per second.
        Engine.PressKey(KeyCode.Space); Engine.SetAxis("Horizontal", 1); Engine.RunSeconds(.5f); Assert.Equal(90, f.transform.eulerAngles.y, 0); Assert.Equal(1, rb.velocity.y, 3);
        // Dropped to 5 units over the ground box, within .3 s it is grounded and its velocity
        // zeroed.
        f.transform.position = Vector3.up * 5; Engine.RunSeconds(.3f); Assert.True(f.grounded && rb.velocity == Vector3.zero);
    }

    [Fact]
    public void GraveIntroLaunchesBubsAndLoadsTheNextSceneAfterLength()
    {
        Rigidbody b = null;
        World.Load(() => {
            var g = World.Add<GraveIntroController>("intro");
            // NextSceneName must name a registered scene; Level2Grave is one of the empty scenes
            // World.Load registers.
            g.Bubs = b = World.Player(); g.StartVelocity = Vector3.one; g.StartAngularVelocity = Vector3.up; g.Length = 1; g.NextSceneName = "Level2Grave";
        });
        // Checked with no frame run, so both velocities are set during the load itself.
        Assert.True(b.velocity == Vector3.one && b.angularVelocity == Vector3.up);
        Engine.RunSeconds(.95f); Assert.True(At("test"));
        // The change falls between .95 and 1.05 s, matching Length 1.
        Engine.RunSeconds(.1f); Assert.True(At("Level2Grave"));
    }

    [Fact]
    public void HellHeartIsPushedBackShowsTheSkullAndAGhostRaisesTheSavedGhostLevel()
    {
        // ghostLevel survives earlier tests in this process, so the baseline is read before
        // loading.
        HellHeart h = null; Rigidbody p = null; int level = PlayerPrefs.GetInt("ghostLevel", 0);
        World.Load(() => {
            // A 10-unit trigger box; the player starts 30 back, outside it.
            h = World.Volume<HellHeart>("heart", Vector3.zero); h.GetComponent<BoxCollider>().size = Vector3.one * 10;
            h.gameObject.AddComponent<MeshRenderer>(); Src(h); h.hiddenSkull = World.Add<MeshRenderer>("skull", default, h.transform);
            p = World.Player(position: Vector3.back * 30);
        });
        Transform t = h.transform; p.transform.position = Vector3.zero;
        World.Until(() => t.position.z != 0);
        // The first push moves the heart .5 back on z, skull still hidden.
        Assert.True(t.position.z == -.5f && !h.hiddenSkull.enabled);
        World.Until(() => h.hiddenSkull.enabled);
        // When the skull shows, the heart is at -1.5, its own renderer off and its sound playing.
        Assert.True(t.position.z == -1.5f && !h.GetComponent<Renderer>().enabled && h.GetComponent<AudioSource>().isPlaying);
        Engine.RunSeconds(2.5f);
        // A player named "ghost" over the heart for 1.8 s leaves the scene unchanged; .3 s later
        // bubsyland is loaded.
        p.name = "ghost"; World.MoveTo(p, t.position, 1.8f); Assert.True(At("test"));
        Engine.RunSeconds(.3f); Assert.True(At("bubsyland"));
        Engine.Clear(); Assert.Equal(level + 1, PlayerPrefs.GetInt("ghostLevel", 0));
    }

    [Fact]
    public void FireTransitionRaisesTheSkullAndLoadsBeesInTime()
    {
        Transform s = null;
        World.Load(() => { var f = World.Add<FireTransition>("fire"); f.timeTillNextScene = 1; f.skull = s = World.Obj("skull"); });
        // Half a second in, the skull has risen to 30 × .075 = 2.25.
        Engine.RunSeconds(.5f); Assert.True(At("test")); Assert.Equal(30 * .075f, s.position.y, 3);
        Engine.RunSeconds(.6f); Assert.True(At("bees"));
    }

    [Fact]
    public void FireShakeJittersWithinOneUnitAroundItsStartPosition()
    {
        Transform t = null;
        World.Load(() => t = World.Add<FireShake>("shake", Vector3.one).transform);
        // Every frame the offset from (1,1,1) is non-zero, and on each axis it is at most 1.
        for (int i = 0; i < 30; i++) { Engine.RunFrame(); var d = t.position - Vector3.one; Assert.True(d != Vector3.zero && Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.y), Mathf.Abs(d.z)) <= 1); }
    }

    [Fact]
    public void LavaEffectMovesOnItsPathAndPulsesItsScale()
    {
        Transform t = null;
        World.Load(() => (t = World.Add<LavaEffect>("lava").transform).localScale = Vector3.one * 2);
        // After 1 s: x = 10·cos 1 ≈ 5.403, y = 5·sin 5 ≈ -4.795, and scale x = (5 + 5·sin .25)·.2
        // + 1 ≈ 2.247.
        Engine.RunSeconds(1); Assert.Equal(10 * Mathf.Cos(1), t.localPosition.x, 3); Assert.Equal(5 * Mathf.Sin(5), t.localPosition.y, 3);
        Assert.Equal((5 + 5 * Mathf.Sin(.25f)) * .2f + 1, t.localScale.x, 3);
    }

    [Fact]
    public void FanSpinsHidesItsVolumeAndTellsThePlayerInsideEachPhysicsStep()
    {
        Fan f = null; Probe p = null;
        World.Load(() => {
            f = World.Volume<Fan>("fan", Vector3.zero); f.gameObject.AddComponent<MeshRenderer>(); f.fanBlades = World.Obj("blades");
            p = World.Player(position: Vector3.back * 30).gameObject.AddComponent<Probe>();
        });
        World.MoveTo(p, Vector3.zero); int n = p.fan;
        // Ten calls in .2 s means one per physics step at 50 steps a second.
        Engine.RunSeconds(.2f); Assert.True(p.fan - n == 10 && !f.GetComponent<Renderer>().enabled);
        Assert.Equal(180, f.fanBlades.eulerAngles.y, 1);
    }

    [Fact]
    public void FrogSoundsStartsAtARandomTimeWithPitchHalfOverScaleMagnitude()
    {
        AudioSource s = null;
        World.Load(() => { s = World.Add<FrogSounds>("frog").gameObject.AddComponent<AudioSource>(); s.clip = AudioClip.Create("croak", 10); s.transform.localScale = new Vector3(1, 2, 2); });
        // Scale (1,2,2) has magnitude 3, so the pitch is .5/3 ≈ .1667; the start time falls within
        // the 10-second clip.
        Engine.RunFrame(); Assert.True(s.isPlaying); Assert.InRange(s.time, 1e-4f, 10); Assert.Equal(.5f / 3, s.pitch, 5);
    }

    [Fact]
    public void CrateEffectPlaysThenFliesTheWeaponIntoThePlayer()
    {
        CrateEffect c = null; GameObject drop = null, held = null;
        World.Load(() => {
            c = World.Add<CrateEffect>("crate"); c.ParticleSystem = c.gameObject.AddComponent<ParticleSystem>(); c.Animation = c.gameObject.AddComponent<Animation>();
            c.OpenSound = c.WeaponGetSound = World.Clip; c.WeaponDelay = .5f; c.WeaponRoot = (drop = new GameObject("drop")).transform;
            // held hangs under the player at x=5 and stays inactive until the weapon arrives.
            c.WeaponRootsOnBubsy = new[] { (held = World.Obj("held", default, World.Player(position: Vector3.right * 5).transform).gameObject).transform };
            drop.SetActive(false); held.SetActive(false);
        });
        c.PlayEffect(); Assert.True(GameObject.Find("One shot audio") && c.ParticleSystem.isPlaying && c.Animation.isPlaying);
        // Still before WeaponDelay (.5 s), the dropped weapon is hidden.
        Engine.RunSeconds(.45f); Assert.False(drop.activeSelf);
        // At .65 s it is in flight, between the crate and the player at x=5.
        Engine.RunSeconds(.2f); Assert.InRange(drop.transform.position.x, .5f, 4.5f);
        Engine.RunSeconds(.5f); Assert.True(!drop.activeSelf && held.activeSelf);
    }

    [Fact]
    public void BulldozerFollowsBubsEachPhysicsStep()
    {
        bubsybulldozer d = null;
        World.Load(() => (d = World.Add<bubsybulldozer>("dozer")).bubs = World.Obj("bubs"));
        // Within .05 s, a few physics steps, the dozer sits exactly on bubs.
        d.bubs.position = new Vector3(3, 4, 5); Engine.RunSeconds(.05f); Assert.Equal(d.bubs.position, d.transform.position);
    }
}
