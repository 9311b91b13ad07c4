/*
 * Turns the first three SwayControls into strings and fires SwayEvent with them, so the array
 * needs at least three entries.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

public class SwayWindZone : MonoBehaviour
{
    public SwayMessageEvent SwayEvent;

    public void ApplySwaying(Coconut.SwayControl[] swayControllers) {
        string main = GetSwayMessage(swayControllers[0]);

        string x = GetSwayMessage(swayControllers[1]);
        string y = GetSwayMessage(swayControllers[2]);

        SwayEvent.Invoke(main, x, y);
    }

    string GetSwayMessage(Coconut.SwayControl sw){
        string msg = string.Empty;
        // Each vertex's SwayType (0..255) becomes one character code.
        foreach (Coconut.SwayType type in sw.swayTypes)
            msg += (char)type;
        return msg;
    }

    [Serializable]
    public class SwayMessageEvent : UnityEvent<string, string, string>
    {

    }
}
