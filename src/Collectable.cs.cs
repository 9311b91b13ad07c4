/*
 * Spinning pickup that reports to CollectionUI when a collider named bubsy… enters its trigger. In
 * weighty-pickup mode it instead gets a Rigidbody and a sphere collider and is knocked away with a
 * sound rather than collected.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {

    public AudioClip collectSound;

    void Awake() {
        if (VarShare.weightyPickups) {
            gameObject.AddComponent<Rigidbody>();
            SphereCollider col = gameObject.AddComponent<SphereCollider>();
            col.radius = 0.2f;
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.name.StartsWith("bubsy")) {
            if (VarShare.weightyPickups) {
                Vector3 dirFromBub = (transform.position - other.transform.position).normalized;
                Vector3 dirToUse = dirFromBub + Vector3.up;
                // Direction away from the player plus one up, so a pickup level with the player
                // launches at 45° with an impulse of 8.
                GetComponent<Rigidbody>().AddForce(dirToUse * 8, ForceMode.Impulse);
                GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere);
                if (collectSound != null) {
                    AudioSource.PlayClipAtPoint(collectSound, transform.position);
                }
            } else {
                OnCollect();
            }
        }
    }

    void OnCollect() {
        gameObject.SetActive(false);
        if (collectSound) {
            AudioSource.PlayClipAtPoint(collectSound, transform.position);
        }
        // The object's name must match a registered display object's name, or the lookup throws.
        CollectionUI.OnCollect(gameObject.name);
    }

    void Update() {
        // Fixed one degree per frame, so the spin speed follows the frame rate.
        transform.Rotate(0, 1, 0);
    }
}
