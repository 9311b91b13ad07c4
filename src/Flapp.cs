/*
 * Flying player controller: horizontal input turns the body, vertical input steers speed on the
 * ground, and Jump flaps with a force along the body's own axes.
 */
using UnityEngine;

public class Flapp : MonoBehaviour {
    public float flapForce;
    public float rotateSpeed = 180;
    public Vector3 flapVec;
    public float maxSpeed = 20;
    public bool grounded;


    void OnEnable() {
        VarShare.animName = "Glide";
    }

    void Start() {
        if (VarShare.currentMode == BubsyMode.gremlin)
            if (VarShare.ghostDadMode) {
                Vector3 scale = transform.localScale;
                float f = 0.2f;
                // Ghost mode shrinks the body to 0.2 scale plus √level × 0.1, so level 4 gives 0.2
                // + 0.2 = 0.4.
                float lvl = PlayerPrefs.GetInt("ghostLevel", 0);
                if (lvl > 0)
                    f += Mathf.Sqrt(lvl) * 0.1f;
                scale *= f;
                transform.localScale = scale;
            }
    }

    void Update() {
        // The ray starts one unit above the pivot and reaches 100 units down, so anything beneath
        // within that range counts as ground.
        grounded = Physics.Raycast(transform.position + Vector3.up, Vector3.down, 100);

        Vector2 vec = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        transform.Rotate(Vector3.up, vec.x * Time.deltaTime * rotateSpeed);
        if (grounded) {
            // Velocity moves toward forward × vertical input by at most 4 units per second each
            // second.
            GetComponent<Rigidbody>().velocity = Vector3.MoveTowards(GetComponent<Rigidbody>().velocity, transform.forward * 1 * vec.y, Time.deltaTime * 4);
        }
        if (Input.GetButtonDown("Jump")) {
            Flap(vec);
            VarShare.animName = "Glide";
        }


    }
    void Flap(Vector2 vec) {
        Vector3 v = flapVec;
        // Vertical input adds to the forward part of the flap, so holding forward pushes ahead
        // while flapping.
        v.z += vec.y;
        GetComponent<Rigidbody>().AddRelativeForce(v * flapForce);
        GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity, maxSpeed);
    }
}
