/*
 * Only in Cyberworld mode, runs two coroutines. One second in, the first raises the object to y =
 * 8. Three seconds in, the second starts pitching the object toward the target for good.
 */
using UnityEngine;
using System.Collections;
using assets;

public class CoffCam : MonoBehaviour {

    public Transform target;

    private void Awake() {
        if (VarShare.currentMode != BubsyMode.Cyberworld) {
            return;
        }
        StartCoroutine(Co_Move());
        StartCoroutine(Co_Rot());
    }

    float vel;
    float rotvel;
    float max;
    IEnumerator Co_Rot() {
        yield return new WaitForSeconds(3);
        while (true) {
            Vector3 eul = transform.eulerAngles;
            // Aims a tenth of the Rigidbody's velocity ahead of the target, or 0.5 below it when
            // there is no Rigidbody.
            Vector3 targetPos = target.position + (target.GetComponent<Rigidbody>() ? (target.GetComponent<Rigidbody>().velocity / 10) : (Vector3.down * 0.5f));
            transform.LookAt(targetPos, Vector3.up);
            // Only the pitch from LookAt is kept, and yaw and roll return from eul. The speed cap
            // max grows by 15 per second, so the turn starts slowly.
            eul.x = Mathf.SmoothDampAngle(eul.x, transform.eulerAngles.x, ref rotvel, Time.deltaTime * 2, max);
            transform.eulerAngles = eul;
            max += Time.deltaTime * 15;
            yield return null;
        }
    }

    IEnumerator Co_Move() {
        float gy = 8;
        yield return new WaitForSeconds(1f);
        // Ends once y reaches 8; starting at or above 8 never moves the object.
        while (transform.position.y < gy) {

            Vector3 tv = transform.position;
            tv.y = Mathf.SmoothDamp(transform.position.y, gy, ref vel, Time.deltaTime * 200, 3);
            transform.position = tv;
            yield return null;
        }
        vel = 0;
    }
}
