using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//responsible for downloading those big files in the background during a game.
public class BLoader : MonoBehaviour {
    static int version = 144;

    static BLoader _instance;
    public static BLoader instance {
        get {
            if (!_instance) {
                // AddComponent runs Awake at once, so bundleUrls is filled before LoadScene reads
                // it.
                _instance = new GameObject("BLoader").AddComponent<BLoader>();
            }
            return _instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
        // Dictionary.Add throws on a duplicate key, and these dictionaries are static, so this
        // only works the first time Awake runs.
        bundleUrls.Add("de_dust", string.Empty);
        bundleUrls.Add("hell", "https://bundles.example/host/content.unity3d");
    }

    static void LoadScene(string sceneName) {
        // A scene name with no entry throws KeyNotFoundException.
        string url = bundleUrls[sceneName];

        instance.StartCoroutine(instance.Co_LoadBundle(url, sceneName));
    }

    IEnumerator Co_LoadBundle(string url, string sceneName) {
        // An empty url is a scene built into the game, with no bundle to download. An entry means the
        // bundle is downloaded or in progress. A failed download removes it, so a later call retries.
        if (url.Length > 0) {
            if (!loadedBundles.ContainsKey(url)) {
                yield return StartCoroutine(Co_DownloadBundle(url, false));
            }
            // Waits for a download that an earlier call started; a failed one leaves no scene to load.
            bool ready;
            while (loadedBundles.TryGetValue(url, out ready) && !ready) {
                yield return null;
            }
            if (!ready) {
                yield break;
            }
        }
        yield return StartCoroutine(Co_LoadScene(sceneName));
        yield return null;
    }

    IEnumerator Co_DownloadBundle(string url, bool force) {
        // Added as false before the request, set to true on success, removed on error.
        loadedBundles.Add(url, false);
        WWW web;
        if (force)
            web = new WWW(url);
        else
            web = WWW.LoadFromCacheOrDownload(url, version);
        while (!web.isDone) {
            yield return null;
        }
        if (web.error != null) {
            UnityEngine.Debug.Log(web.error);
            DialogBox.Show("Oops! " + web.error, 10, VarShare.playerTrans, 1f, 1f);
            loadedBundles.Remove(url);
            web.Dispose();
            yield break;
        }
        // Loading the bundle registers the scenes it holds, so they can be loaded by name.
        AssetBundle bundle = web.assetBundle;
        web.Dispose();
        loadedBundles[url] = true;
    }

    IEnumerator Co_LoadScene(string sceneName) {
        AsyncOperation asynchOp = Application.LoadLevelAsync(sceneName);
        while (!asynchOp.isDone) {
            yield return null;
        }
        UnityEngine.Debug.Log("done");
    }

    static Dictionary<string, string> bundleUrls = new Dictionary<string, string>();
    static Dictionary<string, bool> loadedBundles = new Dictionary<string, bool>();
}
