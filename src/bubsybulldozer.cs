/*
 * Snaps this object to bubs every physics step.
 */
using UnityEngine;

public class bubsybulldozer : MonoBehaviour
{
    public Transform bubs;

    void Start ()
    {
	}

    void FixedUpdate()
    {
        transform.position = bubs.position;
    }
}
