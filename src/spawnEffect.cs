/*
 * Grows ex from 0.01 by 10% a frame up to about 1 and spins it, the spin decaying to zero. After
 * 3.15 seconds ex shrinks by a quarter each frame, and the object is destroyed once ex is under
 * 0.01 wide.
 */
using UnityEngine;

public class SpawnEffect : MonoBehaviour
{
    public Transform ex;
    float spinMult = 50f;
    float maxTime = 3.15f;

    void Start()
    {
        ex.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }
	
    void Update() {
        if (maxTime > 0)
        {
            if (ex.localScale.x < 1f)
            {
                ex.localScale *= 1.1f;
            }
        }
        maxTime -= 1f * Time.deltaTime;

        ex.Rotate(0f, spinMult, 0f);
        if (spinMult > 0f)
        {
            spinMult = Mathf.Max(spinMult - 20f * Time.deltaTime, 0f);
        }

        if (maxTime < 0)
        {
            ex.localScale *= 0.75f;
        }

        if (maxTime < 0)
        {
            if (ex.localScale.x < 0.01)
            {
                DestroyImmediate(gameObject);
            }
        }
    }
}
