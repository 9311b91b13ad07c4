/*
 * Hides a skull until a player stays in this trigger; each physics step pushes this object 0.5
 * back along its Z and counts. After two steps the heart hides, the skull shows and sound plays;
 * after ten the skull spins randomly and grows 1% a frame. A player named with ghost also loads a
 * scene two seconds later, raising the saved ghostLevel.
 */
using UnityEngine;

public class HellHeart : MonoBehaviour
{
    public Renderer hiddenSkull;
    int ticker = 0;

    void Start()
    {
        hiddenSkull.enabled = false;
    }

    void Update()
    {
        if (ticker > 10)
        {
            hiddenSkull.transform.localRotation = Random.rotation;
            hiddenSkull.transform.localScale *= 1.01f;
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if(c.CompareTag("Player") && c.name.StartsWith("ghost"))
        {
            Invoke("GhostSwitch", 2f);
        }
    }

    void OnTriggerStay(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            transform.Translate(0f, 0f, -0.5f);
            ticker++;
        }

        if (ticker > 2)
        {
            hiddenSkull.enabled = true;
            GetComponent<Renderer>().enabled = false;
            if (!GetComponent<AudioSource>().isPlaying)
                GetComponent<AudioSource>().Play();
        }
    }

    void GhostSwitch()
    {
        int ghostLevel = PlayerPrefs.GetInt("ghostLevel", 0);
        PlayerPrefs.SetInt("ghostLevel", ghostLevel + 1);
        Application.LoadLevel("bubsyland");
    }
}
