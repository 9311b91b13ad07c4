/*
 * Launches the bubs rigidbody with set linear and angular velocity. It then loads NextSceneName
 * after Length seconds, four by default.
 */
using UnityEngine;
using System.Collections;

public class GraveIntroController : MonoBehaviour
{
    public Vector3 StartVelocity;
    public Vector3 StartAngularVelocity;
    public Rigidbody Bubs;
    public float Length = 4f;
    public string NextSceneName = "graveyard";

    void Awake()
    {
        StartCoroutine(Co_Sequence());
    }

    IEnumerator Co_Sequence()
    {
        // The coroutine runs up to its first yield inside Awake, so the launch happens there.
        Bubs.velocity = StartVelocity;
        Bubs.angularVelocity = StartAngularVelocity;

        yield return new WaitForSeconds(Length);

        Application.LoadLevel(NextSceneName);
    }
}
