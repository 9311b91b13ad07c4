/*
 * Moves the object along a looping path in local X and Y and slowly pulses its X and Z scale
 * around the starting Z scale.
 */
using UnityEngine;

public class LavaEffect : MonoBehaviour
{
    public float index;
    private float origScale;
    public float amplitudeX = 10f;
    public float amplitudeY = 5f;
    public float omegaX = 1f;
    public float omegaY = 5f;

    void Start()
    {
        origScale = transform.localScale.z;
    }

    void Update()
    {
        index += Time.deltaTime;
        float bX = amplitudeX * Mathf.Cos(omegaX * index);
        float bY = amplitudeY * Mathf.Sin(omegaY * index);
        transform.localPosition = new Vector3(bX, bY, 0);

        float pulse = amplitudeY * Mathf.Sin(0.25f * index);
        Vector3 scale = transform.localScale;
        // Pulse spans minus to plus amplitudeY, so with the default 5 the scale runs from half to
        // 1.5 times origScale.
        scale.x = (amplitudeY + pulse)*origScale/10f + origScale/2f;
        scale.z = (amplitudeY + pulse)*origScale/10f + origScale/2f;
        transform.localScale = scale;
    }
}
