/*
 * Third-person follow camera updated in LateUpdate. Each frame it trails the target along a
 * smoothed facing direction, pulls in when a raycast from the target toward the camera hits
 * something, and then adds a Perlin-noise shake to the view matrix. Start picks the target and the
 * mode-specific framing from VarShare flags, then seeds the smoothed state. Shake adds to a
 * frequency and an amplitude that UpdateCameraShake decays every frame, so repeated calls stack.
 */
using UnityEngine;
using System;

public class CamCam : MonoBehaviour {
    /// <summary>
    /// Start may replace this with VarShare.playerTrans when it is inactive, or with its "head"
    /// child in gun mode.
    /// </summary>
    public Transform target;
    /// <summary>
    /// Upper limit for trailing: it is both the raycast length and the top of the clamp on the
    /// pulled-in distance.
    /// </summary>
    public float distance = 3.0f;
    public float height = 3.0f;
    public Vector3 targetOffset;
    public bool smoothMovement = true;
    public bool smoothRotation = true;
    public float rotationDamping = 10.0f;

    /// <summary>
    /// Rate at which fakeForward turns toward the target's forward. At 60 fps a value of 5 covers
    /// about 8% of the gap per frame.
    /// </summary>
    public float damping = 5;
    /// <summary>
    /// Smoothed unit-length facing used in place of target.forward. It starts at zero, and the
    /// first lerp gives a short vector that normalisation scales back to length one.
    /// </summary>
    public Vector3 fakeForward = new Vector3();
    /// <summary>
    /// Distance used on the previous frame; each frame's blend starts from it.
    /// </summary>
    private float lastD;
    private Vector3 lastBugsPos;
    private Quaternion lastBugsRot;
    /// <summary>
    /// Eased copies of targetOffset and height that LateUpdate moves toward their goal values.
    /// </summary>
    private Vector3 tOffset;
    private float tHeight;
    string lastHitName = "None";
    /// <summary>
    /// Speed factor for that easing, set through SetTHeight.
    /// </summary>
    float heightLerpMult = 1f;

    void Start() {
        // An inactive target falls back to the shared player transform.
        if (!target.gameObject.activeInHierarchy) {
            target = VarShare.playerTrans;
        }

        // Gun mode attaches the camera to the head child and sits it very close, lifted by 15% of
        // the head's vertical scale.
        if (VarShare.gunMode) {
            target = VarShare.FindTransform(target, "head");
            distance = 0.25f;
            height = target.transform.localScale.y * 0.15f;
            targetOffset = Vector3.up * height;
        }
        // Isometric mode places the camera high and far and switches to an orthographic view 10
        // units in half-height.
        if (VarShare.isoBubsy) {
            height = 38;
            distance = 36;
            Camera cam = GetComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 10;
        }

        // Seeds the blend so the first frame does not lerp in from zero.
        lastD = distance;

        AudioListener backListener = GetComponent<AudioListener>();
        // When an enabled listener here coexists with at least one other AudioListener found in
        // the scene, this camera's listener is switched off.
        if (backListener != null && backListener.enabled && FindObjectsOfType(typeof(AudioListener)).Length > 1) {
            Debug.LogError("too many audio listeners wow");
            backListener.enabled = false;
        }
        // Starting the eased values at their goals means nothing drifts in on the first frame.
        tOffset = targetOffset;
        tHeight = height;

    }

    void LateUpdate() {

        //targetOffset, height
        Vector3 tempTOffset = targetOffset;
        float tempHeight = height;
        // Upward gravity flips the framing: the offset y is scaled by -0.15 and the height by
        // -0.5, so a height of 3 becomes -1.5.
        if (Physics.gravity.y > 0) {
            tempTOffset.y *= -0.15f;
            tempHeight *= -0.5f;
        }

        tOffset = Vector3.Lerp(tOffset, tempTOffset, Time.deltaTime * heightLerpMult);
        // SmoothStep eases its own t. At 60 fps with a factor of 1, t≈0.0167 becomes about 0.0008,
        // so the height creeps far more slowly than the lerped offset.
        tHeight = Mathf.SmoothStep(tHeight, tempHeight, Time.deltaTime * heightLerpMult);

        RaycastHit hitInfo = new RaycastHit();
        string hitName = "None";
        float dist = lastD;

        // Casts from the look-at point toward the current camera position. A hit within distance
        // means something lies between the target and the camera.
        if (Physics.Raycast(target.position + tOffset, transform.position - (target.position + tOffset), out hitInfo, distance)) {

            // Stops 0.2 short of the hit, kept within 0.3..distance. A hit at 1.0 gives 0.8, and a
            // hit at 0.4 gives 0.3.
            dist = Mathf.Clamp(hitInfo.distance - .2f, 0.3f, distance);
            if (hitInfo.transform.GetComponent<Renderer>() != null) {
                hitName = hitInfo.transform.name;
            } else {
                hitName = "None";
                // Hits without a Renderer that are tagged Player, or carry that one name, are
                // ignored by restoring the full distance.
                if (hitInfo.transform.CompareTag("Player") || hitInfo.transform.name == "pasted__pCube204") {
                    dist = distance;
                }
            }

        } else {
            dist = distance;
            hitName = "None";
        }

        lastBugsPos = target.position;
        lastBugsRot = target.rotation;

        // Normally moves half the gap per frame (lastD 3 toward 1 gives 2). For hits named tree…
        // or fan… it moves only a deltaTime fraction, so it closes in slowly.
        dist = Mathf.Lerp(lastD, dist, (hitName.StartsWith("tree") || hitName.StartsWith("fan")) ? Time.deltaTime : 0.5f);

        lastD = dist;
        lastHitName = hitName;

        float rotSpeed = 1;



        // Renormalised so the trailing distance stays equal to dist.
        fakeForward = Vector3.Lerp(fakeForward, target.forward, Time.deltaTime * damping * rotSpeed).normalized;


        Debug.DrawRay(target.position + tOffset, transform.position - (target.position + tOffset), Color.red, 1);

        // Places the camera above the target by tHeight and back along fakeForward by dist. With
        // dist 3, tHeight 3 and facing +z, the camera sits at offset (0,3,-3).
        transform.position = target.position + new Vector3(0, tHeight, 0) - (fakeForward * dist);
        // Using target.up makes the camera roll with the target.
        transform.LookAt(target.position + tOffset, target.up); // do it by force



        UpdateCameraShake();

        // apply
        Vector3 cameraPos = m_cameraShakePosition;
        cameraPos.x *= -1;
        cameraPos.y *= -1;
        var shakeMatrix = Matrix4x4.TRS(cameraPos, m_cameraShakeRotation, new Vector3(1, 1, -1));
        GetComponent<Camera>().worldToCameraMatrix = shakeMatrix * transform.worldToLocalMatrix;
    }

    /// <summary>
    /// Sets the easing speed for offset and height, not a height.
    /// </summary>
    public void SetTHeight(float newheight) {
        heightLerpMult = newheight;
    }



    Quaternion m_cameraShakeRotation;
    Vector3 m_cameraShakePosition;
    float m_cameraShakeFrequency;
    float m_cameraShakeAmplitude;
    float m_cameraShakeTime;

    /// <summary>
    /// Adds instead of replacing, so overlapping shakes stack until the decay wears them down.
    /// </summary>
    public void Shake(float frequency, float amplitude) {
        m_cameraShakeFrequency += frequency;
        m_cameraShakeAmplitude += amplitude;
    }

    void UpdateCameraShake() {

        if (Input.GetKeyDown(KeyCode.H)) {
            Shake(9.5f, 0.5f);
        }
        // Noise time advances at 2·frequency+1 units per second: about 20/s at frequency 9.5 and
        // 1/s at rest.
        m_cameraShakeTime += Time.deltaTime * (m_cameraShakeFrequency * 2 + 1);
        // At rest the time wraps to 0 once past 1000, keeping the noise input bounded.
        if (m_cameraShakeTime > 1000 && m_cameraShakeFrequency <= 0) {
            m_cameraShakeTime = 0;
        }
        float time = m_cameraShakeTime;
        // Noise in roughly ±0.5 times 30 gives about ±15 degrees per unit of amplitude.
        float magnitude = 30 * m_cameraShakeAmplitude;
        m_cameraShakeRotation =
            Quaternion.Euler(
                P(time + 2.1f, time + 0.1f) * magnitude,
                P(time + 12.1f, time + 1.1f) * magnitude,
                P(time + 0.1f, time + 0.9f) * magnitude);

                                                                            
                                                                            
        // Shifting the time makes the position noise differ from the rotation noise.
        time += 1.4f;
        m_cameraShakePosition =
            new Vector3(
                P(time + 2.1f, time + 0.1f),
                P(time + 12.1f, time + 1.1f),
                P(time + 0.1f, time + 0.9f)) * m_cameraShakeAmplitude;
        // Frequency falls by 2 per second and amplitude by 1, floored at zero. The H shake (9.5,
        // 0.5) loses its amplitude in 0.5 s and its frequency in 4.75 s.
        m_cameraShakeFrequency = Mathf.Clamp(m_cameraShakeFrequency - Time.deltaTime * 2, 0, m_cameraShakeFrequency);
        m_cameraShakeAmplitude = Mathf.Clamp(m_cameraShakeAmplitude - Time.deltaTime * 1, 0, m_cameraShakeAmplitude);
    }

    /// <summary>
    /// Perlin noise recentred to about -0.5..0.5.
    /// </summary>
    private float P(float x, float y) { return Mathf.PerlinNoise(x, y) - 0.5f; }
}
