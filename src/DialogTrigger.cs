/*
 * Trigger volume that shows a dialog box with the configured text, lifetime, scale and height when
 * an object whose name starts with "bubsy" enters. Its renderer is hidden at start so the volume
 * is invisible in play.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour
{

    public Transform        customTransform;
    public string           text = string.Empty;
    public float            lifeTime = 10;
    public bool             once = true;
    public float            scale = 1f;
    public float            boxHeightOffset = 1f;

	void Start ()
	{
        if ( GetComponent<Renderer>() )
        {
            GetComponent<Renderer>().enabled = false;
        }
	}

    void OnTriggerEnter( Collider other )
    {
        if ( other.name.StartsWith("bubsy") ) //bubsyLua! bubsygun!
        {
            Trigger();
        }
    }

    public void Trigger()
    {
        // Without customTransform, the box follows the object named "bubsy" found at trigger time.
        Transform target = customTransform ? customTransform : GameObject.Find("bubsy").transform;
        DialogBox.Show( text, lifeTime, target, scale, boxHeightOffset );
        if ( once )
        {
            // Deactivating the whole object stops further entries from firing it again.
            gameObject.SetActive( false );
        }
    }

}
