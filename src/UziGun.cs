/*
 * Mounts an uzi on the right hand bone and fires a pool of seven glowing trigger spheres as
 * tracers. It fires only while overrideFire is set and dontShoot is clear. Each shot takes the
 * next slot in a ring and aims 10 units ahead, or at a copy found by the barn. Each shot plays a
 * random shot sound and, if shake is set, shakes the camera. A bullet crosses its path in 0.1
 * seconds, then is parked below the scene until its slot is reused.
 */
using UnityEngine;

public class UziGun : MonoBehaviour
{
    public AudioClip[] shotSounds;
    private Transform[] m_bullets;
    private float[] m_bulletTimes;
    private Vector3[] m_bulletTargets;
    private Vector3[] m_bulletStart;

    public float fireRate = 0.12f;
    private float m_fireTimer = 0f;
    private int m_currentBulletIndex = 0;
    private AudioSource m_audioSource;
    public Material mat;
    private CamCam m_camCam;
    public bool shake = true;

    private DarkBubsyBarn m_darkBubsyBarn;

    public Transform rightArm;
    public bool dontShoot = false;
    public MeshRenderer[] renderers;

    private ToStoneCutscene m_cutScene;

    public bool overrideFire = false;

    void Start()
    {
        m_cutScene = FindObjectOfType<ToStoneCutscene>();

        transform.parent = rightArm.GetChild(0).GetChild(0).GetChild(0);
        transform.localPosition = new Vector3(0.05f, -0.36f, -0.27f);
        transform.localRotation = Quaternion.Euler(-307.8f, 451.817f, 62.1f);
        transform.localScale = Vector3.one * 3.33f;

        WeaponManager weap = FindObjectOfType<WeaponManager>();
        if(weap == null)
        {
            weap = transform.parent.gameObject.AddComponent<WeaponManager>();
        }
        // The shared manager later flips dontShoot between this and the rocket launcher.
        weap.uzi = this;

        m_audioSource = GetComponent<AudioSource>();
        m_camCam = FindObjectOfType<CamCam>();

        m_darkBubsyBarn = FindObjectOfType<DarkBubsyBarn>();

        m_bullets = new Transform[7];
        m_bulletTimes = new float[m_bullets.Length];
        m_bulletTargets = new Vector3[m_bullets.Length];
        m_bulletStart = new Vector3[m_bullets.Length];
        for (int i = 0; i < m_bullets.Length; i++)
        {
            // create a bullet, set its size, load a material
            GameObject newGameObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            // 0.05 on each axis plus 1 on Z gives a thin sphere 1.05 long, which LookRotation
            // lines up with its flight path.
            newGameObject.transform.localScale = Vector3.one * 0.05f + Vector3.forward;
            newGameObject.GetComponent<Renderer>().sharedMaterial = mat;
            newGameObject.name = "BoomVolumeGun";
            // Set as a trigger so bullets pass through bodies instead of colliding.
            newGameObject.GetComponent<Collider>().isTrigger = true;

            Light light = newGameObject.AddComponent<Light>();
            light.type = LightType.Point;

            m_bullets[i] = newGameObject.transform;
            // Negative marks a slot idle; Update parks idle bullets below the scene.
            m_bulletTimes[i] = -1f;
        }
    }

    void LateUpdate()
    {
        Quaternion right = Quaternion.Euler(354f, 1.5f, 138.76f);

        rightArm.localRotation = Quaternion.Slerp(rightArm.localRotation, right, 0.8f) * Quaternion.Euler(0, -90, 0);
    }

    void Update ()
    {
        if(m_darkBubsyBarn == null && overrideFire)
        {
            m_darkBubsyBarn = FindObjectOfType<DarkBubsyBarn>();
        }

        // The timer runs only when overrideFire is set and dontShoot is clear.
        m_fireTimer += Time.deltaTime * (dontShoot?0:1) * ((overrideFire) ? 1 : 0);

        if (m_fireTimer > fireRate)
        {
            m_fireTimer = 0f;

            // With seven slots fired 0.12 seconds apart, a slot is reused after 0.84 seconds, long
            // after its 0.1 second flight.
            m_bulletTimes[m_currentBulletIndex] = 0.008f;
            m_bulletStart[m_currentBulletIndex] = transform.position + transform.up * 0.15f;

            m_bulletTargets[m_currentBulletIndex] = transform.position + transform.up * 0.15f + transform.forward * 10f;
            if (m_darkBubsyBarn != null)
            {
                // A flex of 1, against the rocket's 4, snaps bullets only to copies close to the
                // firing line.
                m_bulletTargets[m_currentBulletIndex] = m_darkBubsyBarn.FindTarget(transform.position, m_bulletTargets[m_currentBulletIndex], 1f);
            }

            // increment
            m_currentBulletIndex = (int)Mathf.Repeat(m_currentBulletIndex+1, m_bullets.Length);
            m_audioSource.PlayOneShot(shotSounds[Random.Range(0, shotSounds.Length)]);

            if(shake)
            {
				FindObjectOfType<CamCam>().Shake(22.5f, 0.05f);
            }
        }

        for (int i = 0; i < m_bullets.Length; i++)
        {
            if(m_bulletTimes[i] >= 0f)
            {
                // Time times 10 reaches 1 at 0.1 seconds, so every bullet crosses its path in a
                // tenth of a second, whatever the distance.
                m_bullets[i].position = Vector3.Lerp(m_bulletStart[i], m_bulletTargets[i], Mathf.Clamp01(m_bulletTimes[i]*10f));
                m_bullets[i].rotation = Quaternion.LookRotation(Vector3.Normalize(m_bulletTargets[i] - m_bulletStart[i]));

                m_bulletTimes[i] += Time.deltaTime;

                if(m_bulletTimes[i] > 0.1f)
                {
                    // Any negative value leaves the slot idle until the next shot claims it.
                    m_bulletTimes[i] = -1f - Time.deltaTime;
                }
            }
            else
            {
                m_bullets[i].position = Vector3.down * 100f;
            }
        }

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = !dontShoot;
        }
    }
}
