/*
 * Attaches a katana to the left hand bone and, while overrideFire is set, swings the arm with a
 * sound after each second of firing time.
 */
using UnityEngine;

public class KatanaGun : MonoBehaviour
{
    public Transform leftArm;
    private float time = 0f;
    private float m_swipeTime;
    private bool m_swiping = false;
    public AudioClip swing;

    public bool overrideFire = false;

    void Start()
    {
        transform.parent = leftArm.GetChild(0).GetChild(0).GetChild(0);
        transform.localPosition = new Vector3(-0.141f,      0.1f,      0.363f);
        transform.localRotation = Quaternion.Euler(12.849f,    -207.5f,  -261.95f);
        transform.localScale = Vector3.one * 3.333333f;
    }

    void LateUpdate()
    {
        time += Time.deltaTime * ((overrideFire)?1:0);

        if (time > 1f && !m_swiping)
        {
            m_swiping = true;
            m_swipeTime = -0.6f;//Slight delay for anticipation
            AudioSource.PlayClipAtPoint(swing,  transform.position);
        }

        if (m_swiping)
        {
            m_swipeTime += Time.deltaTime * 8f;
            Quaternion firingRotation = Quaternion.Euler(-48f, 152f, -80f);
            Quaternion pointingRotation = Quaternion.Euler(80f, 315, 25);
            // Negative t winds the arm back past the pointing pose, then t overshoots the firing
            // pose and is held at 1.5; at 8 per second that hold starts about 0.26 seconds in.
            leftArm.localRotation = Quaternion.SlerpUnclamped(pointingRotation, firingRotation, Mathf.Clamp(m_swipeTime, -100f, 1.5f));

            // At that rate 3.9 ends the swing about 0.56 seconds after it starts.
            if (m_swipeTime >= 3.9f)
            {
                m_swiping = false;
                time = 0f;
            }
        }
    }
}
