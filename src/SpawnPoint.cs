/*
 * Checkpoint system: the most recently triggered point, set by player contact or by autoEnable on
 * Awake, is held in the static currentSpawn. MoveToSpawn runs that point's death-and-respawn
 * sequence on a transform and does nothing when no point has been triggered.
 */
using UnityEngine;
using System.Collections;

public class SpawnPoint : MonoBehaviour {
    public static SpawnPoint currentSpawn = null;
    public bool autoEnable = false;

    public static void MoveToSpawn(Transform trans) {
        if (currentSpawn) {
            currentSpawn.Spawn(trans);
        }
    }

    // Use this for initialization
    void Awake () {
        if (autoEnable) {
            Trigger();
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            Trigger();
        }
    }

    public void Trigger() {
        currentSpawn = this;
    }

    public void Spawn(Transform trans) {
        StartCoroutine(Co_Spawn(trans));
    }

    /// <summary>
    /// The sequence takes about 3.25 seconds: death effect on the player, hide, teleport, spawn
    /// effect, show.
    /// </summary>
    IEnumerator Co_Spawn(Transform trans) {
        print(CollectionUI.instance);
        print(CollectionUI.instance.deathPrefab);
        print(trans);
        GameObject gobj = Instantiate(CollectionUI.instance.deathPrefab, trans.position, CollectionUI.instance.deathPrefab.transform.rotation) as GameObject;
        // The death effect follows the player for 1.5 seconds and is then unparented so it stays
        // where the death happened; it is destroyed after 5 seconds either way.
        Destroy(gobj.gameObject, 5);
        gobj.transform.parent = trans;
        gobj.transform.LookAt(Camera.main.transform);
        // RequireReceiver logs an error if nothing on the transform handles the message.
        trans.SendMessage("HidePlayer", SendMessageOptions.RequireReceiver);
        yield return new WaitForSeconds(1.5f);
        if (VarShare.roguelikeMode) {
            Application.Quit();
        }
        gobj.transform.parent = null;
        trans.position = transform.position;
        trans.rotation = transform.rotation;
        yield return new WaitForSeconds(.25f);
        // The spawn effect appears one unit above the new position and is not destroyed here.
        gobj = Instantiate(CollectionUI.instance.spawnPrefab, trans.position + Vector3.up, CollectionUI.instance.spawnPrefab.transform.rotation) as GameObject;
        yield return new WaitForSeconds(1.5f);

        trans.SendMessage("ShowPlayer", SendMessageOptions.RequireReceiver);
    }
}
