using UnityEngine;

/// <summary>
/// Applies _alpha every frame as the alpha of its renderer's material colour.
/// </summary>
public class ExplosionMat : MonoBehaviour {
    public float _alpha = 1f;

    void LateUpdate() {
        Material mat = GetComponent<Renderer>().material;
        Color color = mat.color;
        color.a = _alpha;
        mat.color = color;
    }
}
