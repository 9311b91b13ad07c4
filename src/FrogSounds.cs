using UnityEngine;

public class FrogSounds : MonoBehaviour 
{	
	void Start () 
	{
		//randomly change when it's played, change pitch based on size
		GetComponent<AudioSource>().time = Random.Range( 0, GetComponent<AudioSource>().clip.length );
		// Bigger frogs sound lower: pitch is 0.5 over scale length, e.g. unit scale (length about
		// 1.73) gives about 0.29.
		GetComponent<AudioSource>().pitch = 0.5f / transform.localScale.magnitude;
	}
}
