using UnityEngine;

/// <summary>
/// Breaks into physics pieces on the first qualifying collision and reveals bubs at that spot. One
/// second later it hands off to cam2 and shows a dialog line.
/// </summary>
public class BreakOnGround : MonoBehaviour
{
    public string breakerName;
    public bool anyCollision;
    public AudioClip soundClip;
    public float destroyTimer = 1f;
    public float explodeForce = 500f;
    public CoffCam cam1;
    public MonoBehaviour cam2;
    public MonoBehaviour bubs;

    private bool isEnabled = true;

    void Start()
    {
        GetComponent<AudioSource>().Play();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (isEnabled)
        {
            // With anyCollision off, only a collider whose name equals breakerName triggers the
            // break.
            if (anyCollision || collision.collider.name == breakerName)
            {
                DoBreak();
            }
        }
    }

    public void DoBreak()
    {
        GetComponent<AudioSource>().Stop();

        if (soundClip)
        {
            AudioSource.PlayClipAtPoint(soundClip, transform.position);
        }

        if (transform.parent)
        {
            // Detached first so the pieces scatter in world space.
            transform.parent = null;
        }

        DoBreak(transform);
        // Turned off after breaking so later collisions cannot trigger it again.
        isEnabled = false;
        GetComponent<Collider>().enabled = false;
        bubs.transform.position = transform.position;
        cam1.target = bubs.transform;
        bubs.SendMessage("ShowPlayer");
        Invoke("DoSwitch", 1f);
    }

    public void DoSwitch()
    {
        cam1.enabled = false;
        cam2.enabled = true;
        Camera.main.GetComponent<AudioSource>().Play();

        DialogBox db = DialogBox.Show("What a wild ride. Im finally an adult", 6f, bubs.transform, 1f, 1f);
        // Mark all it's children with the banner layer.
        foreach (Transform child in db.gameObject.transform)
        {
            child.gameObject.layer = 12; // Banner layer
        }

        // The rest of destroyTimer, counted from the break as for the pieces.
        Destroy(gameObject, Mathf.Max(0f, destroyTimer - 1f));
    }

    /// <summary>
    /// Gives every descendant a rigidbody, an explosion push and a spin, then destroys it after
    /// destroyTimer (the root, in DoSwitch). Children named starting with "bubsy" are skipped along
    /// with their subtrees.
    /// </summary>
    public void DoBreak(Transform tran)
    {
        if (tran.name.StartsWith("bubsy"))
            return;

        foreach (Transform t in tran)
        {
            DoBreak(t);
        }

        // Children were broken first, while they were still attached, so each one reached its own
        // subtree.
        tran.DetachChildren();

        if (!tran.GetComponent<Rigidbody>())
        {
            tran.gameObject.AddComponent<Rigidbody>();
        }

        tran.GetComponent<Rigidbody>().useGravity = true;
        // Center is the root object raised 1.5 and jittered by up to 0.5, with radius 10 and
        // upward modifier 3.
        tran.GetComponent<Rigidbody>().AddExplosionForce(explodeForce, transform.position + Vector3.up*1.5f + Random.insideUnitSphere*0.5f, 10, 3);

        tran.GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 100);

        // The root holds the DoSwitch Invoke, so DoSwitch destroys it.
        if (tran != transform)
            Destroy(tran.gameObject, destroyTimer);
    }
}
