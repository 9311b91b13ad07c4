/*
 * Counts down timeTillNextScene seconds, then loads "bees", while the skull rises 0.075 units
 * every frame.
 */
using UnityEngine;

public class FireTransition : MonoBehaviour {
    public float timeTillNextScene;
    private float timer;
    public Transform skull;

    void Start() {
        timer = timeTillNextScene;
    }

    void Update() {
        if (timer > 0) {
            timer -= 1f * Time.deltaTime;
        }
        else {
            Application.LoadLevel("bees");
        }

        skull.Translate(0, 0.075f, 0);
    }
}
