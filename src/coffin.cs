/*
 * Drives a coffin rigidbody with the horizontal and vertical axes after an input delay. It keeps
 * the main camera within camDist and looking at the coffin, and plays its sound only near the
 * ground. Outside the hell scene, Awake also spawns VarShare.multiBubs copies above it with their
 * audio listeners disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Coffin : MonoBehaviour
{
    public float xRot = 20f;
    public float spdLerp = 10f;
    public float forceMul = 100f;
    public float accelMul = 0.5f;
    public float yRot = 0f;
    public float inputDelay = 1f;
    public float camDist = 10f;
    public bool canInput = false;
    public Transform trail;

    void Awake()
    {
        // Until EnableInput runs, Update returns early and the rigidbody keeps its starting
        // constraints.
        Invoke("EnableInput", inputDelay);

        if (!trail)
            trail = transform.Find("Trail");

		if(SceneManager.GetActiveScene().name != "hell" && !this.gameObject.name.Contains("_dont_copy"))
		{
			for(int i = 0; i < VarShare.multiBubs; i++)
			{
				string old_name = this.gameObject.name;
				// The copy inherits this name, so its own Awake sees _dont_copy and spawns no more
				// copies; the original name is restored afterward.
				this.gameObject.name += "_dont_copy";
				GameObject child = GameObject.Instantiate(this.gameObject);
				Vector3 pos = Vector3.up * 15f;
				// Each copy goes 15 units up, then shifts by a random point 12 units away.
				pos += Random.onUnitSphere * 12f;
				pos += this.transform.position;
				child.transform.position = pos;
				AudioListener aud = child.GetComponentInChildren<AudioListener>();
				if(aud != null)
				{
					// Disabled so the copies add no further active listeners.
					aud.enabled = false;
				}
				this.gameObject.name = old_name;
			}
		}
    }

    void EnableInput()
    {
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        canInput = true;
    }

    void Update()
    {
        if (!canInput)
            return;

        Vector2 input = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        Transform CT = Camera.main.transform;

        // Rotate
        transform.Rotate(Vector3.up * input.x * xRot * Time.deltaTime);

        // Move
        Vector3 moveDir = CT.right * input.x * 2f;
        moveDir += CT.forward * input.y * accelMul;

        GetComponent<Rigidbody>().AddForce(moveDir * forceMul * Time.deltaTime);

        // Grounded means something lies within 3.1 units straight below the center.
        bool isGrounded = Physics.Raycast(transform.position, -Vector3.up, 3.1f);

        Debug.DrawRay(transform.position, -transform.up);
        if (isGrounded)
        {
            if (!GetComponent<AudioSource>().isPlaying)
                GetComponent<AudioSource>().Play();
        }
        else
        {
            GetComponent<AudioSource>().Stop();
        }
    }

    void LateUpdate()
    {
        Transform CT = Camera.main.transform;
        Vector3 toCam = CT.position - transform.position;

        if (toCam.magnitude > camDist)
            CT.transform.position = transform.position + toCam.normalized * camDist;

        // Look
        CT.LookAt(transform.position);

        Vector3 camEulr = CT.eulerAngles;
        camEulr.z = 0;
        CT.eulerAngles = camEulr;

        trail.position = transform.position + Vector3.down * 0.6f;
    }
}
