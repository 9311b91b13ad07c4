using UnityEngine;

/// <summary>
/// Game state shared across scenes; the cheat codes set these fields by name through CodeEngine.
/// </summary>
public static class VarShare {
    public static BubsyMode currentMode;
    public static bool gunMode;
    public static bool isoBubsy;
    public static bool weightyPickups;
    public static bool timerMode;
    public static bool ghostDadMode;
    public static bool funFacts;
    public static bool roguelikeMode;
    public static int multiBubs;
    public static string animName;

    /// <summary>
    /// The transform of the active player, the object tagged "Player"; null when there is none.
    /// </summary>
    public static Transform playerTrans {
        get {
            GameObject player = GameObject.FindWithTag("Player");
            return player ? player.transform : null;
        }
    }

    /// <summary>
    /// The first transform of that name in root's hierarchy, root included, depth first.
    /// </summary>
    public static Transform FindTransform(Transform root, string name) {
        if (root.name == name)
            return root;
        foreach (Transform child in root) {
            Transform found = FindTransform(child, name);
            if (found)
                return found;
        }
        return null;
    }
}
