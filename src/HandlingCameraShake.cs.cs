using UnityEngine;

/// <summary>
/// Attach this script as a parent of the camera.
/// </summary>
public class FireShake : MonoBehaviour {
    private Vector3 originalPos;
    private float maxDisp = 1;

    private void Start() {
        originalPos = transform.position;
    }

    private void Update() {
        // Resets first so offsets do not accumulate across frames.
        transform.position = originalPos;

        Vector3 randPos = transform.position;
        // Each axis jitters up to 1 unit every frame.
        randPos.x += Random.Range(-maxDisp, maxDisp);
        randPos.y += Random.Range(-maxDisp, maxDisp);
        randPos.z += Random.Range(-maxDisp, maxDisp);
		transform.position = randPos;
    }
}
