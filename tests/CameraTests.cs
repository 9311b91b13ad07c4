/*
 * Camera scripts are tested by building a scene inside World.Load, advancing the simulated engine
 * with Engine.RunSeconds, RunFrame or World.Until, and then checking camera transforms, camera
 * settings, rigidbody velocities or the loaded level name. Each test sets up its own scene, and
 * some set shared static settings first, such as VarShare flags or Physics.gravity.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    /// <summary>
    /// Puts a CamCam and a Camera on one new object named "cam" and aims the CamCam at t; being
    /// internal static, other test classes can call it too.
    /// </summary>
    internal static CamCam Cam(Transform t) { var c = World.Add<CamCam>("cam"); c.gameObject.AddComponent<Camera>(); c.target = t; return c; }

    [Fact]
    public void CamCamFollowsIsPulledInByAWallFlipsUnderUpwardGravityAndShakes()
    {
        Transform t = null; CamCam c = null;
        World.Load(() => c = Cam(t = World.Obj("bubsy")));
        // Off maps the target into camera space and sums the squares of x and y, so 0 means the
        // target lies exactly on the camera's view axis.
        Transform ct = c.transform; float Off() { var v = c.GetComponent<Camera>().worldToCameraMatrix.MultiplyPoint(t.position); return v.x * v.x + v.y * v.y; }
        // Euler y 90 turns forward (0,0,1) to (1,0,0), so the target at x 10 faces +x; the camera
        // is expected to settle at (7,3,0), 3 units behind it and 3 above.
        t.position = Vector3.right * 10; t.rotation = Quaternion.Euler(0, 90, 0);
        Engine.RunSeconds(2); Assert.True((ct.position - new Vector3(7, 3, 0)).magnitude < .01f && Off() < 1e-6f);
        // With unit scale the box spans y 1.5 to 2.5; the line from the target (10,0,0) to the
        // camera's rest point (7,3,0) reaches y 1.5 at x 8.5, the middle of the range checked
        // next.
        var wall = World.Add<BoxCollider>("wall", new Vector3(9, 2, 0));
        wall.size = new Vector3(4, 1, 4); wall.gameObject.AddComponent<MeshRenderer>();
        Engine.RunSeconds(1); Assert.InRange(ct.position.x, 8.3f, 8.7f);
        wall.gameObject.SetActive(false); Physics.gravity *= -1;
        // Gravity is restored before the assert, so a failing check does not leave the shared
        // value flipped.
        Engine.RunSeconds(10); Physics.gravity *= -1; Assert.InRange(ct.position.y, 0, 1.5f);
        // After one shaken frame the target must sit off the view axis by more than 1e-4 in
        // squared camera-space units.
        c.Shake(5, 1); Engine.RunFrame(); Assert.True(Off() > 1e-4f);
    }

    [Fact]
    public void CamCamTakesTheHeadInGunModeAndGoesOrthographicInIsoMode()
    {
        CamCam c = null;
        // Both VarShare flags are set inside the load, before the camera is made; "head" sits one
        // unit above "neck", which is a child of "bubsy".
        World.Load(() => { VarShare.gunMode = VarShare.isoBubsy = true; var t = World.Obj("bubsy"); World.Obj("head", Vector3.up, World.Obj("neck", default, t)); c = Cam(t); });
        Engine.RunFrame();
        // targetOffset.y is compared exactly to the float 0.15.
        Assert.True(c.target.name == "head" && c.distance == 36 && c.targetOffset.y == .15f && c.GetComponent<Camera>().orthographic);
    }

    [Fact]
    public void CoffCamRisesToHeightEightAndPitchesTowardTheTargetOnlyInCyberworld()
    {
        foreach (var m in new[] { BubsyMode.Normal, BubsyMode.Cyberworld })
        {
            CoffCam c = null;
            World.Load(() => { VarShare.currentMode = m; c = World.Add<CoffCam>("cam"); c.target = World.Obj("coffin", Vector3.forward * 10); });
            // on is true for any mode whose underlying value is above zero, which the test expects
            // of Cyberworld and not of Normal; height is compared after rounding to one decimal
            // and pitch to whole degrees, so the actual pitch must round to 40.
            Engine.RunSeconds(14); bool on = m > 0; Assert.Equal(on ? 8 : 0, c.transform.position.y, 1); Assert.Equal(on ? 40.4f : 0, c.transform.eulerAngles.x, 0);
        }
    }

    [Fact]
    public void BeesCamFollowsNearTheArtBlastsAfter20SecondsFliesInAndLoadsCredits()
    {
        beesCam c = null; Rigidbody p = null; Camera f = null;
        // The ending scene; without a player, the camera's key frame stands for it.
        void Ending(Transform bubs)
        {
            // The key frame is placed at the camera's own starting point (0, 2.5, -15).
            c = World.Add<beesCam>("cam", new Vector3(0, 2.5f, -15)); c.keyFrame = World.Obj("key", c.transform.position);
            c.bubs = bubs ?? c.keyFrame;
            c.artMesh = World.Add<MeshRenderer>("art").transform; c.eyeMesh = World.Add<MeshRenderer>("eye").transform;
            c.flicka = (f = World.Add<Camera>("flicka")).transform; f.enabled = false;
        }
        World.Load(() => Ending((p = World.Player(position: Vector3.right * 30)).transform));
        Engine.RunSeconds(4); Assert.InRange(c.transform.position.x, 1, 48);
        World.MoveTo(p, Vector3.right * 2);
        // Assert.Equal goes through Equals, which compares components exactly, so the velocity
        // must be exactly zero, not just within the tolerance of ==.
        Engine.RunSeconds(19.8f); Assert.Equal(Vector3.zero, p.velocity);
        Engine.RunSeconds(.2f); Assert.True(p.velocity.x > 1);
        bool on = false, off = false;
        // off is updated before on, so it only turns true on a later call that finds flicka
        // disabled after having seen it enabled.
        World.Until(() => { off |= on && !f.enabled; on |= f.enabled; return Application.loadedLevelName == "credits"; });
        Assert.True(on && off && Application.loadedLevelName == "credits");
        // With no rigidbody in the scene the blast has nothing to push, and the fly-in still comes.
        World.Load(() => Ending(null));
        Engine.PressKey(KeyCode.N); World.Until(() => Application.loadedLevelName == "credits");
    }
}
