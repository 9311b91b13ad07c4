/*
 * Pickup counting, the ghost-level and timer text, and dialog boxes are tested on scenes built by
 * three helpers: Pickups, Counter and Talkers. Each test loads its scene, runs engine frames or
 * seconds, and checks text, active state, velocities or whether an object still exists. The timer
 * test also sleeps on the real clock, because what it checks depends on wall time passing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class CounterAndDialogTests
{
    /// <summary>
    /// The pickup and the display object both take the name item, and the display is gravity-free
    /// so its velocity reflects only what the UI gives it; the second test shows that a name with
    /// no entry makes CollectionUI.OnCollect throw KeyNotFoundException.
    /// </summary>
    static (Rigidbody, HairBall, Rigidbody, TextMesh) Pickups(string item, bool weighty)
    {
        Rigidbody player = null, display = null;
        HairBall pickup = null;
        TextMesh count = null;
        World.Load(() =>
        {
            // Set inside the callback so the flag is in place before any object of the scene is
            // built.
            VarShare.weightyPickups = weighty;
            player = World.Player(position: new Vector3(0, 0, -5));
            CollectionUI ui = World.Add<CollectionUI>("ui");
            display = World.Add<Rigidbody>(item, new Vector3(0, 10, 0), ui.transform);
            display.useGravity = false;
            count = World.Add<TextMesh>("count", default, ui.transform);
            ui.collectables = new[] { new CollectionUI.ItemInfo { displayObj = display.gameObject, textMesh = count, maxAmount = 3 } };
            pickup = World.Volume<HairBall>(item, new Vector3(0, 0, 5));
            pickup.collectSound = AudioClip.Create("pop", 1);
        });
        return (player, pickup, display, count);
    }

    /// <summary>
    /// Stores the ghost level in PlayerPrefs before the UI is made; the text starts inactive, and
    /// the tests expect the UI to switch it on.
    /// </summary>
    static CollectionUI Counter(int ghostLevel)
    {
        PlayerPrefs.SetInt("ghostLevel", ghostLevel);
        CollectionUI ui = World.Add<CollectionUI>("ui");
        ui.collectables = new CollectionUI.ItemInfo[0];
        ui.ghostLevelText = World.Add<TextMesh>("ghost", default, ui.transform);
        ui.ghostLevelText.gameObject.AddComponent<MeshRenderer>();
        ui.ghostLevelText.gameObject.SetActive(false);
        return ui;
    }

    static Transform[] Talkers()
    {
        Transform[] talkers = null;
        World.Load(() =>
        {
            World.MainCamera(new Vector3(0, 0, -10));
            World.Dialogs();
            // Two dialog targets are placed one unit apart: one at the origin and one at (1,0,0).
            talkers = new[] { World.Obj("left"), World.Obj("right", Vector3.right) };
        });
        return talkers;
    }

    [Fact]
    public void TouchingASpinningPickupHidesItPlaysItsSoundCountsItAndBumpsTheDisplay()
    {
        var (player, pickup, display, count) = Pickups("Fur41", false);
        Engine.RunSeconds(0.5f);
        // More than 20 degrees of spin after half a second.
        Assert.True(pickup.transform.eulerAngles.y > 20);
        Assert.Equal("0/3", count.text);
        player.useGravity = true;
        // Gravity is turned on first, so the player drops onto the pickup from 2 units above it
        // rather than hovering.
        World.MoveTo(player, pickup.transform.position + Vector3.up * 2, 1f);
        Assert.False(pickup.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("One shot audio"));
        Assert.Equal("1/3", count.text);
        // The display's upward velocity must equal 4.5 to three decimal places.
        Assert.Equal(4.5f, display.velocity.y, 3);
    }

    [Fact]
    public void WeightyPickupsAreKnockedAwayUncountedAndAnUnknownPickupCannotBeCounted()
    {
        var (player, pickup, display, count) = Pickups("Fur42", true);
        // This stops the player 0.6 short of the pickup on the side facing -z, so the expected
        // push is upward and along +z, away from the player.
        World.MoveTo(player, pickup.transform.position - new Vector3(0, 0, 0.6f));
        Rigidbody body = pickup.GetComponent<Rigidbody>();
        Assert.True(pickup.gameObject.activeSelf && body.velocity.y > 5 && body.velocity.z > 5);
        Assert.NotNull(GameObject.Find("One shot audio"));
        // The tuple is compared with exact equality, so the display's velocity must be exactly 0.
        Assert.Equal(("0/3", 0f), (count.text, display.velocity.y));
        Assert.Throws<KeyNotFoundException>(() => CollectionUI.OnCollect("NoSuchFur"));
    }

    [Fact]
    public void OneCollectionUISurvivesLoadsAndShowsTheGhostLevelInBubsyLand()
    {
        CollectionUI ui = null;
        World.Load(() => { VarShare.currentMode = BubsyMode.BubsyLand; ui = Counter(7); });
        Assert.Equal("Ghost Level 7", ui.ghostLevelText.text);
        Assert.True(ui.ghostLevelText.gameObject.activeSelf);
        Engine.RegisterScene("next", () => Counter(8));
        Engine.LoadScene("next");
        Engine.RunFrame();
        // Loading "next" runs Counter again with 8; the test expects the first UI to remain the
        // only one and to show the newly stored level.
        Assert.Same(ui, Object.FindObjectsOfType<CollectionUI>().Single());
        Assert.Equal("Ghost Level 8", ui.ghostLevelText.text);
    }

    [Fact]
    public void InTimerModeTheCounterShowsTheRunningTimeThenFreezesAndBlinksOnCredits()
    {
        TextMesh text = null;
        World.Load(() => { VarShare.timerMode = true; text = Counter(0).ghostLevelText; });
        // Real time is slept, so if the counter reads the wall clock it shows at least 0.05
        // seconds after the next frame.
        Thread.Sleep(50);
        Engine.RunFrame();
        Assert.True(text.gameObject.activeSelf && float.Parse(text.text) >= 0.05f);
        Engine.LoadScene("credits");
        Engine.RunFrame();
        string frozen = text.text;
        // This sleep makes a clock that was still running change the text, so an unchanged string
        // proves the time froze.
        Thread.Sleep(20);
        var shown = new HashSet<bool>();
        for (int i = 0; i < 30; i++)
        {
            Engine.RunFrame();
            Assert.Equal(frozen, text.text);
            shown.Add(text.GetComponent<Renderer>().enabled);
        }
        // Both true and false must appear, so the renderer toggles within the 30 frames.
        Assert.Equal(2, shown.Count);
    }

    [Fact]
    public void DialogBoxScalesInTypesItsWrappedTextWithTheLetterSoundThenHidesAfterItsLifeTimeAndIsDestroyed()
    {
        Transform target = Talkers()[0];
        DialogBox box = DialogBox.Show("the quick brown fox jumps over the lazy dog", 4f, target);
        Assert.True(box.transform.localScale.x < 0.5f);
        int shown = 0;
        // The sentence has 43 characters; each frame whose length changes must add exactly one
        // character while the box is at full scale and the letter clip plays.
        for (int i = 0; i < 600 && shown < 43; i++)
        {
            Engine.RunFrame();
            int n = box.textString.Length;
            if (n == shown) continue;
            Assert.Equal((shown + 1, 1f, true, box.letterClip), (n, box.transform.localScale.x, box.source.isPlaying, box.source.clip));
            shown = n;
        }
        // The wrap turns the space after "over", the 30th character, into a newline.
        Assert.Equal("the quick brown fox jumps over\nthe lazy dog", box.GetComponent<TextMesh>().text);
        Assert.Equal(Vector3.up, box.transform.position - target.position);
        Engine.RunSeconds(0.8f);
        Assert.False(box.hiding);
        Engine.RunSeconds(1.5f);
        // This relies on the box converting to false once it has been destroyed.
        Assert.False(box);
    }

    [Fact]
    public void DialogBoxWrapsToItsScaledWidthAndANewBoxForItsTargetOrHideAllDialogHidesTheOthers()
    {
        Transform[] talkers = Talkers();
        DialogBox a = DialogBox.Show("supercalifragilistic tiny words fits x", 10f, talkers[0], 0.5f);
        Engine.RunSeconds(3f);
        // A word longer than the scaled width, here the 20-letter first word, is kept whole on its
        // own line.
        Assert.Equal("supercalifragilistic\ntiny words fits\nx", a.GetComponent<TextMesh>().text);
        DialogBox b = DialogBox.Show("hi", 10f, talkers[0]), c = DialogBox.Show("yo", 10f, talkers[1]);
        // A new box for the same target starts hiding the old one; a box for another target leaves
        // the others alone.
        Assert.Equal((true, false, false), (a.hiding, b.hiding, c.hiding));
        Engine.RunSeconds(1f);
        Assert.False(b.showing || c.showing);
        DialogController.instance.HideAllDialog();
        Assert.True(b.hiding && c.hiding);
        Engine.RunSeconds(1f);
        Assert.False(a || b || c);
    }
}
