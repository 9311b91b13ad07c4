/*
 * Trigger, hidden unless its name starts with Sword, that returns any Player-tagged collider
 * entering it to a spawn point.
 */
using UnityEngine;

public class ReloadSceneTrigger : MonoBehaviour {



    void Start() {
        if (!name.StartsWith("Sword")) {
            GetComponent<Renderer>().enabled = false;
        }
    }

    void OnTriggerEnter(Collider c) {
        if (c.CompareTag("Player")) {
            Respawn(c.transform);
        }
    }

    void Respawn(Transform other) {
        SpawnPoint.MoveToSpawn(other);
    }
}
