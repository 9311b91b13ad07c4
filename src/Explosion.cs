/*
 * Grows an explosion from near zero along growthCurve and fades it with alphaCurve. Its light's
 * intensity follows both, and the object is destroyed after 1.2 seconds.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

    private float m_time;
    public AnimationCurve growthCurve;
    public AnimationCurve alphaCurve;
    private ExplosionMat m_expo;
    private Light m_light;

    void Start()
    {
        m_light = GetComponent<Light>();
        m_expo = GetComponent<ExplosionMat>();
        transform.localScale = Vector3.one * 0.01f;
    }

    // Update is called once per frame
    void Update ()
    {
        m_time += Time.deltaTime;

        float scale = growthCurve.Evaluate(m_time);

        transform.localScale = Vector3.one * scale * 6f;
        m_expo._alpha = alphaCurve.Evaluate(m_time);
        // Clamped so an overshooting curve cannot push alpha, or the light scaled by it, outside
        // 0–1.
        m_expo._alpha = Mathf.Clamp01(m_expo._alpha);

        m_light.intensity = scale * 8f * m_expo._alpha;

        if (m_time > 1.2)
        {
            Destroy(gameObject);
        }
    }
}
