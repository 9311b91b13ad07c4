/*
 * Runs the title screen: until loading starts, a transform turns toward the mouse each frame and
 * Return switches straight to the "bubsyland" scene. Co_Load downloads an asset bundle with a
 * progress animation, spinning a head about x for download progress and about y for scene-load
 * progress while the text wobbles.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {
    static int version = 144;

    public enum LoadType {
        Normal,
        Epilogue
    }
    bool loading = false;
    bool doGhost = false;
    public TextMesh textMesh;
    public Transform bubHead;
    public Transform buffer;
    bool focused;
    string debugString = "waiting";

    void Awake() {
        // Keeps the game updating while the window is unfocused.
        Application.runInBackground = true;
    }

    void Update() {
        if (!loading) {
            FollowMouseAnim();
            if (Input.GetKeyDown(KeyCode.Return)) {
                DoLoad(LoadType.Normal);
            }
        }
    }

    void FollowMouseAnim() {
        // Adding forward × 0.5 sets the screen point's z, so the target sits half a unit in front
        // of the camera.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 0.5f);
        Debug.DrawLine(buffer.position, pos);
        buffer.LookAt(pos, Vector3.up);
    }

    static string GetSceneNameForLoad(LoadType loadType) {
        switch (loadType) {
            case LoadType.Normal:
                return "bubsyland";
            case LoadType.Epilogue:
                return "TextCard01";
            default:
                return "bubsyland";
        }
    }

    public void DoLoad(LoadType loadType) {
        string sceneName = GetSceneNameForLoad(loadType);

        Application.LoadLevel(sceneName);
    }

    IEnumerator Co_Load(string url, bool force) {
        WWW web;
        // force always downloads; otherwise a cached copy stored under version is reused when
        // present.
        if (force)
            web = new WWW(url);
        else
            web = WWW.LoadFromCacheOrDownload(url, version);
        Vector3 headEul = bubHead.localEulerAngles;
        while (!web.isDone) {
            // Progress from 0 to 1 maps to a full turn; 0.25 gives 90 degrees.
            headEul.x = web.progress * 360;
            bubHead.localEulerAngles = headEul;
            textMesh.text = "Downloading...";
            // PingPong(t × 90, 40) - 20 swings the text between -20 and 20 degrees.
            textMesh.transform.localEulerAngles = new Vector3(0, 0, Mathf.PingPong(Time.time * 90, 40) - 20);
            yield return null;
        }
        textMesh.text = "Downloading...";
        debugString = "done downloading";

        // Reading assetBundle loads the bundle, so the scene it holds can be loaded by name below.
        AssetBundle bundle = web.assetBundle;
        debugString += "\nassetbundle: " + bundle;
        AsyncOperation asynchOp = Application.LoadLevelAsync("bubsyland");
        debugString += "\nloading level async";
        while (!asynchOp.isDone) {
            headEul.y = asynchOp.progress * 360;
            bubHead.localEulerAngles = headEul;
            textMesh.text = "Loading...";
            textMesh.transform.localEulerAngles = new Vector3(0, 0, Mathf.PingPong(Time.time * 90, 40) - 20);
            yield return null;
        }
        textMesh.text = "Loading...";
    }
}
