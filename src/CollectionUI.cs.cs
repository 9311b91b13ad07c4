/*
 * Persistent singleton that counts collected items and shows counts, a ghost level or a run timer.
 * The first instance to run Init becomes the static instance, survives scene loads and maps
 * display-object names to ItemInfo; later copies destroy themselves. Collectable calls the static
 * OnCollect with a name, which raises the count, kicks the display object and refreshes every
 * "current/max" label. After each level load the text is set by mode, and Update turns it into a
 * timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class CollectionUI : MonoBehaviour {

    /// <summary>
    /// Set by the first Init; OnCollect depends on it.
    /// </summary>
    public static CollectionUI instance;

    [Serializable]
    public class ItemInfo {
        [HideInInspector]
        public string name;
        public GameObject displayObj;
        public TextMesh textMesh;
        [HideInInspector]
        public int currentAmount = 0;
        public int maxAmount = 0;
    }

    public GameObject deathPrefab;
    public GameObject spawnPrefab;

    public ItemInfo[] collectables;

    public TextMesh ghostLevelText;
    private const string ghostLevelFormat = "Ghost Level {0}";

    public string ghostLevelString = string.Empty;

    /// <summary>
    /// Returns true only when this object becomes the instance. A repeat call on the instance
    /// returns false without rerunning Setup.
    /// </summary>
    bool Init() {
        if (instance) {
            if (instance != this) {
                Destroy(gameObject);
            }
            return false;
        } else {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Setup();
            return true;
        }
    }

    /// <summary>
    /// Static, so it outlives any instance. Add throws if two display objects share a name.
    /// </summary>
    static Dictionary<string, ItemInfo> itemDic = new Dictionary<string, ItemInfo>();

    float startTime = 0;

    private float timerTime = 0;
    private bool runTimer = true;

    void OnLevelWasLoaded(int levelInd) {
        print("here");
        // Reaching the credits scene in timer mode freezes the timer.
        if (Application.loadedLevelName == "credits" && VarShare.timerMode) {
            runTimer = false;
        }
        Init();
        // Defaults to 0 when unsaved; a value of 2 shows "Ghost Level 2".
        int ghostLevel = PlayerPrefs.GetInt("ghostLevel", 0);
        if (ghostLevelText != null) {
            if (VarShare.currentMode == BubsyMode.BubsyLand) {
                ghostLevelString = string.Format(ghostLevelFormat, ghostLevel);
                ghostLevelText.gameObject.SetActive(true);
                ghostLevelText.text = ghostLevelString;
                print("setting ghost level " + ghostLevel);
                runTimer = false;
            } else {
                if (VarShare.timerMode) {
                    ghostLevelString = string.Empty;
                    // Stays visible because Update writes the time into it.
                    ghostLevelText.gameObject.SetActive(true);
                } else {
                    ghostLevelString = string.Empty;
                    ghostLevelText.gameObject.SetActive(false);
                    ghostLevelText.text = ghostLevelString;
                }
            }
            if (VarShare.timerMode) {
                // Compounds on every level load in timer mode: about 1.33 times after three loads.
                ghostLevelText.transform.localScale *= 1.1f;
            }
        }
    }

    void Setup() {

        // Real time since Setup, unaffected by timeScale.
        startTime = Time.realtimeSinceStartup;

        foreach (var item in collectables) {
            if (item.displayObj) {
                itemDic.Add(item.displayObj.name, item);
                if (item.textMesh == null) {
                    // Without an assigned TextMesh, the display object's first child must carry
                    // one.
                    item.textMesh = item.displayObj.transform.GetChild(0).GetComponent<TextMesh>();
                }
            }
        }

        UpdateUI();
    }

    string textFormat = "{0}/{1}";

    void Update() {
        if (VarShare.currentMode != BubsyMode.BubsyLand && VarShare.timerMode) {
            if (runTimer) {
                timerTime = Time.realtimeSinceStartup - startTime;
                // Green repeats every 6 s and blue every 11 s; at 9 s the colour is (1, 0.5,
                // 0.82).
                ghostLevelText.color = new Color(1, timerTime % 6 / 6f, timerTime % 11 / 11f, 1);
                ghostLevelText.text = timerTime.ToString();
            } else {
                ghostLevelText.text = timerTime.ToString();
                // A stopped timer blinks, visible 0.4 s of every 0.5 s.
                ghostLevelText.GetComponent<Renderer>().enabled = (Mathf.Repeat(Time.time, 0.5f) < 0.4f);
            }
        }

    }

    public void UpdateUI() {
        foreach (var item in collectables) {
            string text = string.Format(textFormat, item.currentAmount.ToString(), item.maxAmount.ToString());
            item.textMesh.text = text;
        }
    }

    public static ItemInfo GetItemInfo(string id) {
        // Throws KeyNotFoundException for an unregistered name.
        return itemDic[id];
    }

    public static void OnCollect(string id) {

        ItemInfo item = GetItemInfo(id);
        item.currentAmount++;
        if (item.displayObj.GetComponent<Rigidbody>()) {

            Vector3 force = Random.onUnitSphere;
            force.y = Mathf.Abs(force.y);
            force.y = Mathf.Max(force.y, 0.5f);

            // Upward speed grows with the count: 4.5 for the first item, 5 for the second.
            item.displayObj.GetComponent<Rigidbody>().velocity = Vector3.up * (4 + (item.currentAmount / 2f));
            item.displayObj.GetComponent<Rigidbody>().AddTorque(Random.insideUnitSphere * 40 * 10);
        }
        instance.UpdateUI();
    }

    void OnApplicationQuit() {

        Vector3 appendPos = Vector3.zero;
        if (GameObject.Find("bubsy")) {
            appendPos = GameObject.Find("bubsy").transform.position;
        } else {
            appendPos = Camera.main.transform.position;
        }
    }
}
