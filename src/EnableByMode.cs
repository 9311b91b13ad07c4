/*
 * On Awake, activates the game object and enables the listed components only when
 * VarShare.currentMode matches mode; otherwise deactivates and disables them.
 */
using UnityEngine;

public class EnableByMode : MonoBehaviour {
    public BubsyMode mode;
    public MonoBehaviour[] onComponents;
    public bool onGameObject = true;

    void Awake() {
        OnTrigger(VarShare.currentMode == mode);
    }

    void OnTrigger(bool active) {
        if (onGameObject) {
            gameObject.SetActive(active);
        }
        foreach (MonoBehaviour item in onComponents) {
            item.enabled = active;
        }
    }
}
