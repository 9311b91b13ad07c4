using UnityEngine;

/// <summary>
/// Sits on the player and answers HidePlayer / ShowPlayer, which SpawnPoint and BreakOnGround
/// send: switches the renderers of the player and its children off and on.
/// </summary>
public class PlayerVisibility : MonoBehaviour
{
    public void HidePlayer()
    {
        SetRenderers(false);
    }

    public void ShowPlayer()
    {
        SetRenderers(true);
    }

    void SetRenderers(bool on)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = on;
        }
    }
}
