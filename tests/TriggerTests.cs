/*
 * Each test builds a player and trigger volumes, moves the player into them with MoveTo, and
 * checks the effects: a dialog line, objects switched on and off, events fired, a grave tipping
 * over, a scene load, and respawn from a hazard. Several checks confirm that a trigger acts only
 * once or turns its own object or collider off afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static UnityEngine.Engine;
using static World;

public class TriggerTests
{
    [Fact]
    public void DialogTriggerShowsItsLineOverBubsyOnceWhenThePlayerEnters()
    {
        Rigidbody player = null;
        DialogTrigger trigger = null;
        World.Load(() =>
        {
            World.MainCamera(new Vector3(0, 0, -10));
            World.Dialogs();
            player = World.Player();
            trigger = World.Volume<DialogTrigger>("talk", new Vector3(0, 0, 5));
            trigger.text = "hi there";
        });
        World.MoveTo(player, new Vector3(0, 0, 5), 2f);

        DialogBox box = Object.FindObjectOfType<DialogBox>();
        Assert.Equal("hi there", box.textString);
        Assert.Same(player.transform, box.target);
        // After showing the line once, the trigger deactivates its own object.
        Assert.False(trigger.gameObject.activeSelf);
    }

    static Vector3 Z(float z) => new Vector3(0, 0, z);

    [Fact]
    public void EnableTriggerSwitchesItsListedObjectsOnAndOffWhenThePlayerEntersAndOneTimeTurnsItsColliderOff()
    {
        Rigidbody p = null;
        EnableTrigger t = null;
        GameObject on = null, off = null, both = null;
        Load(() =>
        {
            p = Player();
            (on, off, both, t) = (Obj("on").gameObject, Obj("off").gameObject, Obj("both").gameObject, Volume<EnableTrigger>("switch", Z(5)));
            on.SetActive(false);
            (t.enableList, t.disableList) = (new List<GameObject> { on, both }, new List<GameObject> { off, both });
        });
        Assert.True(off.activeSelf);
        MoveTo(p, Z(5));
        // "both" is in both lists and ends inactive, so disabling wins over enabling. The
        // trigger's collider is off afterwards.
        Assert.Equal((true, false, false, false), (on.activeSelf, off.activeSelf, both.activeSelf, t.GetComponent<Collider>().enabled));
    }

    [Fact]
    public void UnityEventTriggerAndEasyTriggerInvokeTheirEventOnceWhenThePlayerEntersTwice()
    {
        Rigidbody p = null;
        UnityEventTrigger u = null;
        assets.bubscripts.EasyTrigger e = null;
        int nu = 0, ne = 0;
        Load(() =>
        {
            p = Player();
            // The third argument is false, so this is a solid collider rather than a trigger. Its
            // renderer is hidden and its object deactivated after one use.
            u = Volume<UnityEventTrigger>("event", Z(5), trigger: false);
            u.gameObject.AddComponent<MeshRenderer>();
            u.onTriggerEvent = new UnityEvent();
            u.onTriggerEvent.AddListener(() => nu++);
            e = Volume<assets.bubscripts.EasyTrigger>("easy", Z(10));
            e.OnTrigger = new UnityEvent();
            e.OnTrigger.AddListener(() => ne++);
        });
        // The path goes into each volume twice, yet each event is expected to run only once.
        foreach (float z in new[] { 5f, 0, 5, 10, 0, 10 }) MoveTo(p, Z(z));
        Assert.Equal((1, 1), (nu, ne));
        Assert.False(u.GetComponent<Renderer>().enabled || u.gameObject.activeSelf || e.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void GraveFallTriggerTipsTheGraveAlongItsCurveOverLengthWithItsSoundThenRunsTriggerOnEnd()
    {
        Rigidbody p = null;
        Transform grave = null;
        int ended = 0;
        Load(() =>
        {
            p = Player();
            grave = Obj("grave", Z(20));
            var g = Volume<GraveFallTrigger>("fall", Z(5));
            (g.Grave, g.Length, g.FallSound, g.TriggerOnEnd) = (grave, 1.5f, AudioClip.Create("thud", 3f), new UnityEvent());
            g.Curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.2f), new Keyframe(1, 1));
            g.TriggerOnEnd.AddListener(() => ended++);
        });
        MoveTo(p, Z(5), 0.03f);
        // "One shot audio" is the name Unity gives the temporary object made by
        // AudioSource.PlayClipAtPoint.
        Assert.NotNull(GameObject.Find("One shot audio"));
        RunSeconds(0.75f);
        // At 0.75 s, half of the 1.5 s length, the curve gives 0.2, and 0.2 of 90 degrees is 18.
        Assert.InRange(grave.localEulerAngles.x, 16f, 20f);
        Assert.Equal(0, ended);
        RunSeconds(0.8f);
        Assert.True(Quaternion.Angle(grave.localRotation, Quaternion.Euler(90, 0, 0)) < 0.1f);
        // By 1.55 s the grave is at exactly 90 degrees and TriggerOnEnd has run once.
        Assert.Equal(1, ended);
    }

    [Fact]
    public void SceneSwitchTriggerLoadsItsSceneWhenThePlayerEntersAndAMisspeltSceneKeepsTheCurrentOne()
    {
        Rigidbody p = null;
        Load(() =>
        {
            p = Player();
            Volume<SceneSwitchTrigger>("typo", Z(5)).sceneName = "Level2Grav";
            Volume<SceneSwitchTrigger>("door", Z(10)).sceneName = "Level2Grave";
        });
        // The misspelt name is logged in quotes, while the player and the "test" scene stay.
        Assert.Contains("'Level2Grav'", Errors(() => MoveTo(p, Z(5))));
        Assert.True(p && Application.loadedLevelName == "test");
        MoveTo(p, Z(10));
        Assert.Equal("Level2Grave", Application.loadedLevelName);
    }

    [Fact]
    public void HazardSendsThePlayerBackToTheLastTouchedSpawnPointWithDeathAndSpawnEffectsOrQuitsInRoguelikeMode()
    {
        Rigidbody p = null;
        SpawnPoint s = null;
        MeshRenderer hazard = null, look = null;
        Load(() =>
        {
            MainCamera(Z(-10));
            p = Player();
            p.gameObject.AddComponent<PlayerVisibility>();
            look = Obj("look", default, p.transform).gameObject.AddComponent<MeshRenderer>();
            var ui = Add<CollectionUI>("UI");
            (ui.collectables, ui.deathPrefab, ui.spawnPrefab) = (new CollectionUI.ItemInfo[0], Obj("Death", Z(-50)).gameObject, Obj("Spawned", Z(-50)).gameObject);
            s = Volume<SpawnPoint>("checkpoint", Z(5));
            hazard = Volume<ReloadSceneTrigger>("spikes", Z(10)).gameObject.AddComponent<MeshRenderer>();
        });
        MoveTo(p, Z(5));
        // The hazard's renderer is already off before the player reaches it.
        Assert.False(hazard.enabled);
        Assert.Same(s, SpawnPoint.currentSpawn);
        string errors = Errors(() =>
        {
            MoveTo(p, Z(10));
            // The death effect appears at the hazard's position.
            Assert.Equal(Z(10), GameObject.Find("Death(Clone)").transform.position);
            RunSeconds(1.45f);
            Assert.Equal(Z(5), p.transform.position);
            Assert.Null(GameObject.Find("Spawned(Clone)"));
            RunSeconds(0.3f);
            // The player is back at the spawn point by 1.45 s. The spawn effect appears between
            // 1.45 and 1.75 s, 1 unit above the point, and the player's look stays hidden until
            // later.
            Assert.Equal(new Vector3(0, 1, 5), GameObject.Find("Spawned(Clone)").transform.position);
            Assert.False(look.enabled);
            RunSeconds(1.5f);
        });
        Assert.True(look.enabled);
        // None of the messages sent during respawn may report a missing receiver.
        Assert.DoesNotContain("no receiver", errors);
        Assert.False(QuitCalled);
        VarShare.roguelikeMode = true;
        MoveTo(p, Z(10), 1.6f);
        // With roguelikeMode on, touching the hazard quits instead of respawning.
        Assert.True(QuitCalled);
    }
}
