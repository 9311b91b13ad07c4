/*
 * Checks combat against a simulated engine: the uzi, the RPG and the katana, the weapon switch
 * driven by kills, the dark Bubsy spawner and its targeting, and the explosion effect. Arm, Barn
 * and Weap build small fixtures inside World.Load, and each test then advances time with
 * Engine.RunSeconds, RunFrame or World.Until before it asserts on component fields. The enemy
 * prefab, the spawn point and the weapons are shared references that a test can move or
 * reconfigure between steps.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class FightTests
{
    /// <summary>
    /// World.Obj takes a parent as its third argument, so the nesting builds a chain of three
    /// children named "c" under the returned arm transform, one below the other.
    /// </summary>
    static Transform Arm(string n) { var a = World.Obj(n); World.Obj("c", default, World.Obj("c", default, World.Obj("c", default, a))); return a; }

    /// <summary>
    /// The template enemy is switched off before its components are added, and copies of it appear
    /// in the scene later. Its speed comes from the argument, so a speed of 0 keeps spawned enemies
    /// where they appear.
    /// </summary>
    static DarkBubsyBarn Barn(float every, float speed = 2)
    {
        var d = World.Add<DarkBubsy>("dark"); var g = d.gameObject;
        g.SetActive(false); d.speed = speed; g.AddComponent<Rigidbody>().isKinematic = true; g.AddComponent<SphereCollider>();
        (d.source = g.AddComponent<AudioSource>()).clip = World.Clip;
        // The MeshRenderer sits under an Animation child of the enemy. The blinking test later
        // reads the first Renderer among the children of a spawned copy.
        World.Add<MeshRenderer>("r", default, World.Add<Animation>("m", default, d.transform).transform);
        var b = World.Add<DarkBubsyBarn>("barn");
        b.darkBubsyPrefab = g; b.spawnLocations = new[] { World.Obj("sp") }; b.enemy = World.Obj("enemy"); b.spawnTime = every;
        return b;
    }

    /// <summary>
    /// Both guns are added to one inactive "guns" object. The switch test reads only their
    /// dontShoot flags after calling MarkKill.
    /// </summary>
    static WeaponManager Weap()
    {
        var w = World.Add<WeaponManager>("wm"); var g = World.Obj("guns").gameObject;
        g.SetActive(false); w.uzi = g.AddComponent<UziGun>(); w.rpg = g.AddComponent<RPGGun>();
        return w;
    }

    [Fact]
    public void UziShootsFiveKillsSwitchToTheRocketThatExplodesAtItsTargetKatanaSwings()
    {
        UziGun u = null; RPGGun r = null; KatanaGun k = null; DarkBubsyBarn b = null;
        World.Load(() => {
            CameraTests.Cam(World.Obj("t")); var ts = World.Add<ToStoneCutscene>("ts"); ts.stones = new GameObject[0]; ts.stonesR = new Rigidbody[0];
            ts.cam01 = World.Add<Camera>("c1"); ts.regularBubsy = ts.stoneBubsy = ts.adultBubsyFlyIn = World.Obj("x");
            // A spawn interval of 1000 seconds and a speed of 0 keep any enemy from appearing
            // until spawnTime is shortened further down.
            b = Barn(1000, 0); u = World.Add<UziGun>("uzi"); r = World.Add<RPGGun>("rpg"); k = World.Add<KatanaGun>("kat");
            u.gameObject.AddComponent<AudioSource>(); r.gameObject.AddComponent<AudioSource>();
            u.shotSounds = new[] { World.Clip }; r.launchSound = r.explosionSound = k.swing = World.Clip;
            u.rightArm = r.rightArm = Arm("ra"); k.leftArm = Arm("la"); u.renderers = r.renderers = new MeshRenderer[0];
            r.rocket = World.Obj("rocket"); (r.explosion = new GameObject("Boom")).SetActive(false);
            r.particles = r.gameObject.AddComponent<ParticleSystem>(); k.overrideFire = true;
        });
        Engine.RunSeconds(.5f);
        // This reads the AudioSource's private oneShots collection by reflection, where 36 is
        // BindingFlags.Instance | BindingFlags.NonPublic. Its Count serves as the number of uzi
        // shots played.
        var shots = (ICollection)typeof(AudioSource).GetField("oneShots", (System.Reflection.BindingFlags)36).GetValue(u.GetComponent<AudioSource>());
        Assert.True(shots.Count == 0 && k.leftArm.localRotation == Quaternion.identity);
        // The spawn point is put 5 units straight ahead of the uzi and 0.5 units down. Spawned
        // enemies sit 0.5 above their spawn point, so the target ends up level with the gun.
        var sp = b.spawnLocations[0]; sp.position = u.transform.position + u.transform.forward * 5 + Vector3.down * .5f;
        b.spawnTime = .1f; u.overrideFire = true;
        // The wait ends once the RPG is allowed to fire. The next assertion ties that moment to
        // more than two seconds of play and more than four uzi shots.
        World.Until(() => !r.dontShoot);
        Assert.True(Time.time > 2 && u.dontShoot && shots.Count > 4);
        World.Until(() => GameObject.Find("Boom(Clone)"));
        var at = GameObject.Find("Boom(Clone)").transform.position;
        // The explosion is expected exactly at the raised enemy position and at the rocket. By
        // then the RPG is locked again, the uzi is free, and the katana arm has turned more than
        // 10 degrees.
        Assert.True(at == sp.position + Vector3.up * .5f && at == r.rocket.position && r.dontShoot && !u.dontShoot && Quaternion.Angle(k.leftArm.localRotation, Quaternion.identity) > 10);
    }

    [Fact]
    public void RocketsOnlyFromTheFifthKillAfterTwoSecondsAndARocketKillGoesBack()
    {
        WeaponManager w = null;
        World.Load(() => w = Weap());
        // Kills marks n kills of one type and then checks that exactly one gun is free: rpg true
        // means the rocket is armed and the uzi is locked.
        void Kills(int n, int type, bool rpg) { for (int i = 0; i < n; i++) w.MarkKill(type); Assert.True(rpg != w.rpg.dontShoot && rpg == w.uzi.dontShoot); }
        // At 2.1 s, four kills leave the uzi in use and the fifth arms the rocket. Another type-0
        // kill keeps the rocket, and a type-1 kill goes back to the uzi.
        Engine.RunSeconds(2.1f); Kills(4, 0, false); Kills(1, 0, true); Kills(1, 0, true); Kills(1, 1, false);
        // At 4.0 s, which is only 1.9 s after the rocket kill, five kills do not arm the rocket.
        // At 4.2 s a single kill does, so the two seconds are counted from the last switch back.
        Engine.RunSeconds(1.9f); Kills(5, 0, false); Engine.RunSeconds(.2f); Kills(1, 0, true);
    }

    [Fact]
    public void DarkBubsiesSpawnGrownFlyAtTheEnemyAndDieBlinkingWhenHit()
    {
        DarkBubsyBarn b = null; WeaponManager w = null;
        World.Load(() => { b = Barn(1); b.spawnLocations[0].position = Vector3.forward * 20; w = Weap(); });
        World.Until(() => Object.FindObjectOfType<DarkBubsy>());
        var first = Object.FindObjectOfType<DarkBubsy>().transform;
        // With the spawn point at z 20, the first enemy appears 0.5 above it.
        Assert.Equal(new Vector3(0, .5f, 20), first.position);
        Engine.RunSeconds(3.1f); b.enabled = false;
        var ds = Object.FindObjectsOfType<DarkBubsy>();
        // Four enemies exist after the extra 3.1 s. The first one, flying toward the enemy target
        // at the origin at speed 2 for about 3 s, has moved from z 20 to roughly 14.
        Assert.Equal(4, ds.Length); Assert.InRange(first.position.z, 13, 15);
        int i = 0;
        foreach (var n in new[] { "BoomVolume", "BoomVolumeGun", "BoomSword", "BoomSword" })
        {
            var d = ds[i++]; w.rpg.dontShoot = false;
            // The third argument of Volume is the trigger flag, so only the fourth hit uses a
            // solid collider. That one also gets a gravity-free Rigidbody.
            var v = World.Volume<BoomVolume>(n, d.transform.position, i < 4).gameObject;
            // The first hit comes from a renamed copy that carries the "(Clone)" suffix Unity
            // gives instantiated objects.
            if (i == 1) { v.name = "v"; v = Object.Instantiate(v); v.name = "BoomVolume(Clone)"; }
            if (i == 4) v.AddComponent<Rigidbody>().useGravity = false;
            Engine.RunSeconds(.05f); v.SetActive(false);
            // rpg.dontShoot is cleared before each hit and is expected to be set again afterwards.
            // The enemy should also be playing its sound and be scaled past 1.
            Assert.True(w.rpg.dontShoot && d.source.isPlaying && d.transform.localScale.x > 1);
        }
        var r = first.GetComponentInChildren<Renderer>(); bool off = false;
        // Over 200 frames the first enemy's renderer has to switch off at least once. By the end,
        // no enemy object is active.
        for (i = 0; i < 200; i++) { Engine.RunFrame(); off |= !r.enabled; }
        Assert.True(off); Assert.DoesNotContain(ds, d => d.gameObject.activeSelf);
    }

    [Fact]
    public void FindTargetPicksTheNearestToTheAimLineWithinTheConeElseKeepsTheAim()
    {
        DarkBubsyBarn b = null;
        World.Load(() => b = Barn(0, 0));
        // A spawn interval of 0 and a speed of 0 fill the scene with stationary enemies within 0.1
        // s. The spawner is then stopped, and the positions are handed out in a cycle of five.
        Engine.RunSeconds(.1f); b.enabled = false;
        var at = new[] { new Vector3(.42f, 0, .3f), new Vector3(.46f, 0, .39f), new Vector3(.6f, 0, 5), new Vector3(.1f, 0, -3), new Vector3(1.5f, 0, 5) };
        var ds = Object.FindObjectsOfType<DarkBubsy>();
        for (int i = 0; i < ds.Length; i++) ds[i].transform.position = at[i % 5];
        // Aiming along +z, at[0] is closer to the line (x 0.42) but about 54 degrees off the aim,
        // while at[1] is about 50 degrees off. at[1] is expected, so at[0] falls outside the cone.
        // The far points at z 5 lie farther from the origin.
        Assert.Equal(at[1], b.FindTarget(Vector3.zero, Vector3.forward * 10, 1));
        // When nothing is inside the cone around an upward aim, the aim point itself comes back.
        Assert.Equal(Vector3.up * 10, b.FindTarget(Vector3.zero, Vector3.up * 10, 1));
    }

    [Fact]
    public void ExplosionGrowsAndFadesByItsCurvesWithItsLightThenIsDestroyed()
    {
        Explosion e = null;
        World.Load(() => {
            e = World.Add<Explosion>("boom"); e.growthCurve = AnimationCurve.Linear(0, 0, 1, 1); e.alphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
            e.gameObject.AddComponent<ExplosionMat>(); e.gameObject.AddComponent<Light>(); e.gameObject.AddComponent<MeshRenderer>();
        });
        // At 0.5 s both linear curves give 0.5. The expected results are a y scale of 3, a light
        // intensity of 2 and an alpha of 0.5.
        Engine.RunSeconds(.5f); Assert.Equal(3, e.transform.localScale.y, 3); Assert.Equal(2, e.GetComponent<Light>().intensity, 3);
        Assert.Equal(.5f, e.GetComponent<Renderer>().material.color.a, 3);
        // The explosion still exists at 1.18 s and is destroyed by 1.23 s. A destroyed Unity
        // object tests false.
        Engine.RunSeconds(.68f); Assert.True(e);
        Engine.RunSeconds(.05f); Assert.False(e);
    }
}
