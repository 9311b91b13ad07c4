/*
 * Spinning, invisible fan volume that broadcasts IsHittingFan to any Player-tagged collider
 * staying inside its trigger.
 */
using UnityEngine;

public class Fan : MonoBehaviour {

	public Transform fanBlades;
	
	void Start () {
		GetComponent<Renderer>().enabled = false;
	}

	void Update () {

		fanBlades.Rotate(0, 10f, 0);
		
	}

    void OnTriggerStay(Collider c) {

        if (c.CompareTag("Player")) {
            c.gameObject.BroadcastMessage("IsHittingFan", SendMessageOptions.DontRequireReceiver);
        }
    }
}
