/*
 * Mounts a rocket launcher on the right hand bone and, when allowed, launches a rocket every
 * fireRate seconds. The rocket slides to its target and spawns an explosion there. The target is
 * 10 units ahead, snapped to a nearby copy through the barn when one is found. Each launch reports
 * a kill of type 1 to the WeaponManager, which sets dontShoot on this and the uzi. While dontShoot
 * is set, the idle rocket is parked below the scene and the launcher meshes are hidden.
 */
using UnityEngine;

public class RPGGun : MonoBehaviour
{
    public Transform rocket;
    public GameObject explosion;
    private CamCam m_camCam;
    public ParticleSystem particles;
    private AudioSource m_audioSource;
    public AudioClip launchSound;
    public AudioClip explosionSound;

    public float fireRate = 1f;
    private float m_fireTime;
    public float missleTravelTime = 0.2f;
    private bool m_missleTraveling;
    private float m_missleTime;
    private Vector3 m_missleTargetPos;
    private DarkBubsyBarn m_darkBubsyBarn;
    private Vector3 m_missleStartPos;

    public Transform rightArm;
    private WeaponManager weap;
    public bool dontShoot = true;
    public MeshRenderer[] renderers;
    private ToStoneCutscene m_cutScene;
    public bool overrideFire = false;

    void Start()
    {
        m_cutScene = FindObjectOfType<ToStoneCutscene>();
        m_audioSource = GetComponent<AudioSource>();
        m_darkBubsyBarn = FindObjectOfType<DarkBubsyBarn>();
        m_camCam = FindObjectOfType<CamCam>();

        // Unparented so the rocket flies in world space instead of following the arm.
        rocket.parent = null;

        transform.parent = rightArm.GetChild(0).GetChild(0).GetChild(0);
        transform.localPosition = new Vector3(-0.26f, 0.389f, 0.091f);
        transform.localRotation = Quaternion.Euler(49, 92.5f, 43.8f);
        transform.localScale = Vector3.one * 3.33f;

        weap = FindObjectOfType<WeaponManager>();
        if (weap == null)
        {
            // If no manager exists yet, one is added to the hand bone; the uzi's Start does the
            // same, so whichever runs first creates it.
            weap = transform.parent.gameObject.AddComponent<WeaponManager>();
        }
        weap.rpg = this;
        dontShoot = true;
    }

    void LateUpdate()
    {
    }

    void Update()
    {
        if(m_darkBubsyBarn == null)
        {
            m_darkBubsyBarn = FindObjectOfType<DarkBubsyBarn>();
        }

        m_fireTime += Time.deltaTime * (dontShoot?0:1);

        if(dontShoot)
        {
            // Held just under fireRate so the first launch comes about 0.1 seconds after dontShoot
            // clears.
            m_fireTime = fireRate-0.1f;
        }

        if(m_fireTime > fireRate)
        {
            m_fireTime = 0f;
            m_missleTime = 0f;
            m_missleTraveling = true;
            m_missleTargetPos = transform.position + transform.forward * 10f;

            if(m_darkBubsyBarn != null)
            {
                m_missleTargetPos = m_darkBubsyBarn.FindTarget(transform.position, m_missleTargetPos, 4f);
            }

            m_missleStartPos = transform.position;

            m_cutScene.Shake(22.5f, 0.06f);
            m_audioSource.PlayOneShot(launchSound);
            particles.Play();
            // A type 1 kill makes WeaponManager leave rpg mode, so each rocket mode lasts one
            // launch.
            weap.MarkKill(1);
        }

        if(m_missleTraveling)
        {
            m_missleTime += Time.deltaTime;
            rocket.position = Vector3.Lerp(m_missleStartPos, m_missleTargetPos, m_missleTime/missleTravelTime);
            rocket.rotation = Quaternion.LookRotation(m_missleTargetPos - m_missleStartPos);
            // With no parent, local rotation equals world rotation here.
            rocket.localRotation *= Quaternion.Euler(-90f, 0f, 0f);

            if(m_missleTime > missleTravelTime)
            {
                GameObject newExplosion = Instantiate(explosion);
                newExplosion.transform.position = m_missleTargetPos;

                m_cutScene.Shake(3.5f, 0.5f);
                newExplosion.SetActive(true);
                m_missleTraveling = false;

                AudioSource.PlayClipAtPoint(explosionSound, m_camCam.transform.position);


            }
        }
        else
        {
                       
            if (dontShoot)
            {
               rocket.position = Vector3.down * 100f;
            }
            else
            {
                rocket.position = transform.position;
                
            }

            rocket.rotation = transform.rotation * Quaternion.Euler(-90, 0, 0);
        }

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = !dontShoot;
        }
    }
}
