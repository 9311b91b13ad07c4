using UnityEngine;

/// <summary>
/// Dialog box label: puts its text into the TextMesh on the same object, broken into lines at spaces
/// so that no line is wider than wrapwidth, a character being as wide as the TextMesh's characterSize.
/// </summary>
public class PhoneLabel : MonoBehaviour {
    public float wrapwidth = 3f;
    string rawText = string.Empty;

    public string text {
        get {
            return rawText;
        }
        set {
            rawText = value;
            TextMesh mesh = GetComponent<TextMesh>();
            // A word longer than a whole line keeps a line of its own.
            int maxChars = Mathf.Max(1, Mathf.FloorToInt(wrapwidth / mesh.characterSize));
            string wrapped = string.Empty;
            string line = string.Empty;
            foreach (string word in value.Split(' ')) {
                if (line.Length > 0 && line.Length + 1 + word.Length > maxChars) {
                    wrapped += line + "\n";
                    line = word;
                } else {
                    line = line.Length > 0 ? line + " " + word : word;
                }
            }
            mesh.text = wrapped + line;
        }
    }
}
