/*
 * Invisible trigger volume that fires a UnityEvent when an object whose name starts with "bubsy"
 * enters, or when Trigger is called; with once set, it then deactivates itself.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class UnityEventTrigger : MonoBehaviour {
    public UnityEngine.Events.UnityEvent onTriggerEvent;
    public bool once = true;
    void Start() {
        if (GetComponent<Renderer>()) {
            GetComponent<Renderer>().enabled = false;
        }
        GetComponent<Collider>().isTrigger = true;
    }
    void OnTriggerEnter(Collider other) {
        if (other.name.StartsWith("bubsy")) {
            Trigger();
        }
    }
    public void Trigger() {
        onTriggerEvent.Invoke();
        if (once) {
            gameObject.SetActive(false);
        }
    }
}
