/*
 * Holds one line of cutscene dialog, its timing and the actor speaking it.
 */
using static ApplebeesRetrospective;
using UnityEngine;

[System.Serializable]
public struct CutsceneShot
{
    public string text;

    [Tooltip("X = time the bubble is up, Y = delay before next dialog")]
    public Vector2 time;
    public CutsceneActor actor;
}
