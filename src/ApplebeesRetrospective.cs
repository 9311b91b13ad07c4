/*
 * Runs a one-off scripted cutscene. PlayCutscene starts a coroutine that hides the player and
 * switches off every scene light except a dedicated spotlight. It also starts looping music, mutes
 * the object named "Ambience", fades the spotlight in and hands each CutsceneShot to DialogBox in
 * turn. While the cutscene runs, Update keeps the player camera at the cutscene camera's position.
 * At the end the coroutine restores lighting, camera and player, swaps exitDoor for
 * setOnAfterCutscene, plays afterSound and removes the music object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ApplebeesRetrospective : MonoBehaviour {

	public enum CutsceneActor
	{
		Bubsy,
		AdultBubsy,
		Narrator,
	}

	/// <summary>
	/// Set at the start of CutsceneRoutine and cleared near its end; PlayCutscene reads it so a
	/// second run cannot overlap the first.
	/// </summary>
	bool isPlaying = false;

	[Header("Player stuff")]
	public GameObject player;
	public GameObject playerCamera;

	[Header("Cutscene stuff")]
	public GameObject cutsceneCamera;
	public Transform bubsyDialogBoxTransform;
	public Transform adultBubsyDialogTransform;
	public Transform narratorDialogTransform;
	public Light cutsceneSpotlight;
	/// <summary>
	/// Captured in Start so the fade-in has a target and the spotlight's authored brightness is
	/// kept; Start must have run before PlayCutscene.
	/// </summary>
	private float cutsceneSpotlightStartIntensity;
	public GameObject cutsceneHolder;
	public AudioClip bgm;
	public AudioClip afterSound;

	[Header("Dialog")]
	public CutsceneShot[] shotlist;
	public GameObject exitDoor;
    public GameObject setOnAfterCutscene;

	private Vector3 mainCameraOriginalPosition;

	/// <summary>
	/// Saved in Start so SetSceneLighting(true) can put back the ambient colour it blacked out.
	/// </summary>
	Color ambientLight;

	public float dialogScale = 1;

	//--------

	void Start () 
	{
		ambientLight = RenderSettings.ambientLight;
		cutsceneSpotlightStartIntensity = cutsceneSpotlight.intensity;

		cutsceneHolder.SetActive(false);
		cutsceneCamera.SetActive(false);
        setOnAfterCutscene.SetActive(false);
        exitDoor.SetActive(true);
	}
	
	void Update () 
	{
		// Editor-only shortcut: pressing K starts the cutscene for testing.
		if ( Application.isEditor && Input.GetKeyDown(KeyCode.K) )
		{
			PlayCutscene();
		}

		if ( isPlaying )
		{
			// Copied every frame while playing, so whatever reads the player camera's position
			// sees the cutscene viewpoint.
			playerCamera.transform.position = cutsceneCamera.transform.position;
		}
	}

	public void PlayCutscene()
	{
		if ( !isPlaying )
		{
			StartCoroutine( CutsceneRoutine() );
		}
	}

	IEnumerator CutsceneRoutine()
	{
		isPlaying = true;
		SetPlayerActive(false);

        // Read after the player camera has been deactivated; the position is still valid and is
        // restored at the end of the routine.
        mainCameraOriginalPosition = playerCamera.transform.position;

		SetSceneLighting(false);

        GameObject bgmObj = new GameObject("BGM");
        AudioSource bgmAudio = bgmObj.AddComponent<AudioSource>();
        bgmAudio.clip = bgm;
        bgmObj.transform.position = cutsceneCamera.transform.position;
        bgmAudio.loop = true;
        bgmAudio.Play();

        // Requires a scene object named "Ambience" with an AudioSource; its volume is forced back
        // to 1 afterwards, not to its earlier value.
        AudioSource ambience = GameObject.Find("Ambience").GetComponent<AudioSource>();
        ambience.volume = 0;

		cutsceneCamera.SetActive(true);
		cutsceneSpotlight.intensity = 0;
		cutsceneHolder.SetActive(true);

		yield return new WaitForSeconds(2);

		//spotlight fade in
		float spotlightFadeSpeed = 0.4f;
		float intensityT = 0;
		// At 0.4 per second intensityT reaches 1 after about 2.5 seconds. The loop exits before a
		// Lerp at 1, so the final intensity is just under the start value.
		while ( intensityT < 1 )
		{
			cutsceneSpotlight.intensity = Mathf.Lerp(0, cutsceneSpotlightStartIntensity, intensityT);
			intensityT += spotlightFadeSpeed * Time.deltaTime;
			yield return 0;
		}

		yield return new WaitForSeconds(2);

        for ( int i = 0; i < shotlist.Length; i++ )
		{
			PlayCutsceneDialog( shotlist[i] );
			// time.x is also the box lifetime passed to DialogBox.Show, so time.y is the extra
			// pause: with (3, 1) the box lives 3 s and the next shot starts after 4 s.
			yield return new WaitForSeconds(shotlist[i].time.x + shotlist[i].time.y); //the sum of both vars is the dialog life time
		}

		cutsceneHolder.SetActive(false);
		SetSceneLighting(true);
		cutsceneCamera.SetActive(false);
		playerCamera.transform.position = mainCameraOriginalPosition;
		SetPlayerActive(true);
		isPlaying = false;
        setOnAfterCutscene.SetActive(true);
        exitDoor.SetActive(false);
        AudioSource.PlayClipAtPoint(afterSound, cutsceneCamera.transform.position);

        //restore the audio
        Destroy(bgmAudio.gameObject);
        ambience.volume = 1;
	}

	void PlayCutsceneDialog ( CutsceneShot shot )
	{
		Transform dialogTransform = null;
		switch( shot.actor )
		{
			case CutsceneActor.Bubsy:
				dialogTransform = bubsyDialogBoxTransform;
				break;

			case CutsceneActor.AdultBubsy:
				dialogTransform = adultBubsyDialogTransform;
				break;

			case CutsceneActor.Narrator:
				dialogTransform = narratorDialogTransform;
				break;
		}
		// The chosen transform is the target the box follows; a new box on the same transform
		// replaces the previous one.
		DialogBox.Show( shot.text, shot.time.x, dialogTransform, dialogScale );
	}

	void SetPlayerActive ( bool setActive )
	{
		player.SetActive(setActive);
		playerCamera.SetActive(setActive); //just to make sure!
	}

	void SetSceneLighting ( bool setLights )
	{
		Light[] lights = FindObjectsOfType<Light>();
		for ( int i = 0; i < lights.Length; i++ )
		{
			//ignore the dedicated cutscene spotlight
			if ( lights[i].gameObject == cutsceneSpotlight.gameObject )
			{
				continue;
			}
			lights[i].enabled = setLights;
		}

		if ( setLights )
		{
			RenderSettings.ambientLight = ambientLight;
		}
		else
		{
			RenderSettings.ambientLight = Color.black;
		}
	}

}
