/*
 * Loads sceneName when an object tagged Player, or named starting with "bubsy", enters the
 * trigger.
 */
using UnityEngine;
using System;

public class SceneSwitchTrigger : MonoBehaviour {
    public string sceneName;

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")||other.name.StartsWith("bubsy")) {
            Application.LoadLevel(sceneName);
        }
    }
}
