/*
 * Plays a scripted cutscene as one long coroutine, TorvaBexUpdate, which is started once by Update
 * after GoTime sets running. The coroutine moves the main camera, actors and audio in timed steps.
 * It also sets flags that the frame callbacks read: FightCountingDown starts the fight countdown
 * and song timer in Update, and m_sendGibsToReform makes FixedUpdate pull the stone fragments
 * together. Camera shake is added through Shake, decayed in UpdateCameraShake and applied in
 * Update by replacing the camera's view matrix. The sequence ends by loading the "TextCard_Ending"
 * level once the boysAreBack clip's length has elapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToStoneCutscene : MonoBehaviour
{
	/// <summary>
	/// Hides the build stones and holds every fragment rigidbody kinematic, so fragments stay in
	/// place until the fly-in releases them.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < this.stones.Length; i++)
		{
			this.stones[i].SetActive(false);
		}
		for (int j = 0; j < this.stonesR.Length; j++)
		{
			this.stonesR[j].isKinematic = true;
		}
		// cam01 is switched off so it does not render; TorvaBexUpdate only reads its pose and
		// field of view.
		this.cam01.gameObject.SetActive(false);
		this.regularBubsy.gameObject.SetActive(false);
		this.stoneBubsy.gameObject.SetActive(false);
		this.adultBubsyFlyIn.gameObject.SetActive(false);
		// Prints each stone whose name matches another stone's name. Each matching pair is found
		// from both sides, so it is printed twice.
		for (int k = 0; k < this.stones.Length; k++)
		{
			for (int l = 0; l < this.stones.Length; l++)
			{
				if (k != l && this.stones[k].name == this.stones[l].name)
				{
					print(this.stones[k]);
				}
			}
		}
	}

	/// <summary>
	/// Only sets the flag. The coroutine starts on the next Update, and the m_started guard there
	/// makes any later call have no further effect.
	/// </summary>
	public void GoTime()
	{
		running = true;
	}

	private void Update()
	{
		if (!this.running)
		{
			return;
		}
		if (!this.m_started)
		{
			base.StartCoroutine(this.TorvaBexUpdate());
			this.m_started = true;
		}
		if (this.FightCountingDown)
		{
			this.timeTillFight -= Time.deltaTime;
			this.songTimer += Time.deltaTime;
		}
		this.main = Camera.main;
		this.UpdateCameraShake();
		// The shake is applied through a replaced view matrix rather than by moving the transform,
		// so the coroutine's camera placement is kept. The z scale of -1 matches Unity's
		// view-space convention, where the camera looks down negative z.
		Vector3 cameraShakePosition = this.m_cameraShakePosition;
		cameraShakePosition.x *= -1f;
		cameraShakePosition.y *= -1f;
		Matrix4x4 shakeMatrix = Matrix4x4.TRS(cameraShakePosition, this.m_cameraShakeRotation, new Vector3(1f, 1f, -1f));
		this.main.worldToCameraMatrix = shakeMatrix * this.main.transform.worldToLocalMatrix;
		this.m_timer += Time.deltaTime;
	}

	private void FixedUpdate()
	{
		if (this.m_sendGibsToReform)
		{
			for (int i = 0; i < this.stonesR.Length; i++)
			{
				this.stonesR[i].useGravity = false;
				this.stonesR[i].AddForce((this.finalBubsy.position + Vector3.up - this.stonesR[i].transform.position).normalized * 6f);
				this.stonesR[i].AddRelativeTorque(Vector3.right * 6f);
				this.stonesR[i].drag = 0.5f;
			}
		}
	}

	/// <summary>
	/// Linear and unclamped, e.g. Remap(5, 0, 10, 100, 200) gives 150. When from1 equals to1 the
	/// division is by zero.
	/// </summary>
	public float Remap(float value, float from1, float to1, float from2, float to2)
	{
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	private IEnumerator TorvaBexUpdate()
	{
		this.main = Camera.main;
		// Turns off the CamCam component before the coroutine takes over the main camera's
		// position, rotation and field of view.
		UnityEngine.Object.FindObjectOfType<CamCam>().enabled = false;
		this.main.GetComponent<AudioListener>().enabled = true;
		this.gameplayBubsy.gameObject.SetActive(false);
		this.main.transform.position = this.cam01.transform.position;
		this.main.transform.rotation = this.cam01.transform.rotation;
		this.main.fieldOfView = this.cam01.fieldOfView;
		this.regularBubsy.gameObject.SetActive(true);
		this.m_regBubsyStartPos = this.regularBubsy.position;
		this.m_regBubsyStartRot = this.regularBubsy.rotation;
		// Progress rises 0.65 per second, so the walk takes about 1.54 s. Position uses progress
		// times 2 and Vector3.Lerp clamps, so Bubsy arrives at about 0.77 s while the rotation
		// keeps turning until the end.
		while (this.m_regBubsyWalksToStoneTime < 1f)
		{
			this.m_regBubsyWalksToStoneTime += Time.deltaTime * 0.65f;
			this.regularBubsy.position = Vector3.Lerp(this.m_regBubsyStartPos, this.regularBubsyMark.position, this.m_regBubsyWalksToStoneTime * 2f);
			this.regularBubsy.rotation = Quaternion.Lerp(this.m_regBubsyStartRot, this.regularBubsyMark.rotation, this.m_regBubsyWalksToStoneTime);
			yield return new WaitForSeconds(Time.deltaTime * 0.65f);
		}
		yield return new WaitForSeconds(1f);
		UnityEngine.AudioSource.PlayClipAtPoint(this.rockBuildSound, this.regularBubsy.position);
		// Stone j starts at j*0.1 s and gets a delay of 2 + 0.1*(N - j), so every stone begins
		// shrinking at about 2.25 + 0.1*N s. With N = 10, stone 0 starts at 0 with delay 3.0 and
		// stone 9 starts at 0.9 with delay 2.1; both shrink at 3.25.
		for (int j = 0; j < this.stones.Length; j++)
		{
			base.StartCoroutine(this.ScaleStone(this.stones[j].transform, 2f + 0.1f * (this.stones.Length - j)));
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(2.1f);
		this.cheer.Play();
		this.main.transform.position = this.cam02.transform.position;
		this.main.transform.rotation = this.cam02.transform.rotation;
		// Snaps to cam02, then dollies five units backward along cam02's forward axis.
		TorvaBexEasing.EasePositionTo(this.main.transform, this.cam02.transform.position + this.cam02.transform.forward * -5f, 20f, TorvaBexEasing.EaseType.Linear, null);
		yield return new WaitForSeconds(12f);
		this.bosa.Play();
		yield return new WaitForSeconds(8.4f);
		this.bosa.Stop();
		this.main.transform.position = this.cam02.transform.position;
		this.main.transform.rotation = this.cam02.transform.rotation;
		UnityEngine.AudioSource.PlayClipAtPoint(this.bubsIntrupts, this.main.transform.position);
		this.Shake(2f, 1f);
		DialogBox.Show("not so fast", 2f, this.offscreenChat, 0.5f, 1.2f);
		yield return new WaitForSeconds(2.4f);
		this.adultBubsyFlyIn.gameObject.SetActive(true);
		Vector3 flyInStartPosition = this.adultBubsyFlyIn.position;
		Quaternion flyInStartRotation = this.adultBubsyFlyIn.rotation;
		this.m_regBubsyWalksToStoneTime = 0f;
		// Reuses the walk-progress field, reset to 0 above, for a fly-in of about 1.54 s.
		while (this.m_regBubsyWalksToStoneTime < 1f)
		{
			this.m_regBubsyWalksToStoneTime += Time.deltaTime * 0.65f;
			this.adultBubsyFlyIn.position = Vector3.Lerp(flyInStartPosition, this.adultBubsyFlyInMark.position, this.m_regBubsyWalksToStoneTime);
			this.adultBubsyFlyIn.rotation = Quaternion.Lerp(flyInStartRotation, this.adultBubsyFlyInMark.rotation, this.m_regBubsyWalksToStoneTime);
			// True on only one step, the one where progress crosses 0.8: the value after this step
			// is above 0.8 and the value before it was at or below. That step releases the
			// fragments to physics.
			if (this.m_regBubsyWalksToStoneTime > 0.8f && this.m_regBubsyWalksToStoneTime - Time.deltaTime * 0.65f <= 0.8f)
			{
				UnityEngine.AudioSource.PlayClipAtPoint(this.breakSound, this.adultBubsyFlyIn.position);
				for (int k = 0; k < this.stonesR.Length; k++)
				{
					this.stonesR[k].isKinematic = false;
				}
			}
			yield return new WaitForSeconds(Time.deltaTime * 0.65f);
		}
		yield return new WaitForSeconds(0.1f);
		this.adultBubsyFlyIn.gameObject.SetActive(false);
		this.adultBubsyFlyInMark.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.4f);
		this.adultBubsyFlyInMark.Rotate(0f, 180f, 0f);
		yield return new WaitForSeconds(1.4f);
		this.sting.Play();
		TorvaBexEasing.EasePositionTo(this.main.transform, this.cam03.position, 1.5f, TorvaBexEasing.EaseType.EaseOutCubic, null);
		TorvaBexEasing.EaseLocalRotationTo(this.main.transform, this.cam03.localRotation, 1.5f, TorvaBexEasing.EaseType.EaseOutCubic, null);
		// The handle is kept so that TextSpam can be stopped when the glass breaks.
		Coroutine textSpamCoroutine = base.StartCoroutine(this.TextSpam());
		yield return new WaitForSeconds(14f);
		// Makes UpdateCameraShake decay ten to twenty times faster, so the built-up shake drops
		// off quickly.
		this.killShake = true;
		this.glass.Play();
		this.shatteredGlass.gameObject.SetActive(true);
		DialogController.instance.HideAllDialog();
		// Each shard gets an impulse from shatteredGlass toward shatterPoint, whose strength
		// equals their distance, plus a random torque in the x-y plane.
		for (int l = 0; l < this.shatteredGlass.childCount; l++)
		{
			this.shatteredGlass.GetChild(l).GetComponent<Rigidbody>().AddForce(this.shatterPoint.position - this.shatteredGlass.transform.position, ForceMode.Impulse);
			this.shatteredGlass.GetChild(l).GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.insideUnitCircle * 20f, ForceMode.Impulse);
		}
		this.normalGlass.gameObject.SetActive(false);
		this.mirrorBubsies.gameObject.SetActive(false);
		base.StopCoroutine(textSpamCoroutine);
		yield return new WaitForSeconds(3f);
		this.boysAreBack.Play();
		this.FightCountingDown = true;
		this.main.transform.position = this.cam04.transform.position;
		this.main.transform.rotation = this.cam04.transform.rotation;
		this.shatteredGlass.gameObject.SetActive(false);
		DialogBox.Show("what will you do with a second chance bubsy?", 4f, this.adultBubsyFlyInMark, 0.9f, 1.3f);
		yield return new WaitForSeconds(5f);
		for (int m = 0; m < this.stonesR.Length; m++)
		{
			this.stonesR[m].GetComponent<Collider>().enabled = false;
		}
		this.m_sendGibsToReform = true;
		float walkTimer = 0f;
		// For 3 s the camera sits at cam06 and aims at the centre of the fragments above y = -20.
		// If none are above it, ct is zero and the division gives non-finite components.
		while (walkTimer < 3f)
		{
			int ct = 0;
			Vector3 sumPos = Vector3.zero;
			for (int n = 0; n < this.stonesR.Length; n++)
			{
				Vector3 position = this.stonesR[n].transform.position;
				if (position.y > -20f)
				{
					sumPos += position;
					ct++;
				}
			}
			sumPos /= ct;
			walkTimer += Time.deltaTime;
			this.main.transform.position = this.cam06.transform.position;
			this.main.transform.rotation = Quaternion.LookRotation(sumPos - this.main.transform.position);
			yield return new WaitForSeconds(Time.deltaTime);
		}
		// Fragments become kinematic children of finalBubsyFakePos, so the next loop animates them
		// in local space.
		for (int j2 = 0; j2 < this.stonesR.Length; j2++)
		{
			this.stonesR[j2].transform.parent = this.finalBubsyFakePos;
			this.stonesR[j2].isKinematic = true;
		}
		this.m_sendGibsToReform = false;
		this.main.transform.position = this.cam07.transform.position;
		this.main.transform.rotation = this.cam07.transform.rotation;
		UnityEngine.AudioSource.PlayClipAtPoint(this.shine, this.main.transform.position);
		this.col.SetActive(true);
		this.fadeToWhite.enabled = true;
		walkTimer = 0f;
		// About 177 steps of 0.03. Each step moves the fragments 6% of the way to local (0,1,0)
		// and adds 0.1 to each scale axis. The spin per step grows with walkTimer, from 0 to about
		// 106 degrees.
		while (walkTimer < 5.3f)
		{
			for (int i = 0; i < this.stonesR.Length; i++)
			{
				this.stonesR[i].transform.localPosition = Vector3.Lerp(this.stonesR[i].transform.localPosition, Vector3.up, 0.06f);
				this.stonesR[i].transform.localScale += Vector3.one * 0.1f;
			}
			this.finalBubsyFakePos.transform.Rotate(0f, walkTimer * 20f, 0f);
			walkTimer += 0.03f;
			if (walkTimer > 4.5f)
			{
				// Only runs past 4.5: the ease input goes from 0 and reaches full opacity at 5.0.
				this.fadeToWhite.material.color = new Color(0f, 0f, 0f, TorvaBexEasing.EaseInOutCubic(0f, 1f, (walkTimer - 4.5f) * 2f));
			}
			yield return new WaitForSeconds(0.03f);
		}
		yield return new WaitForSeconds(2.03f);
		walkTimer = 0f;
		for (int o = 0; o < this.stonesR.Length; o++)
		{
			this.stonesR[o].gameObject.SetActive(false);
		}
		this.finalBubsy.gameObject.SetActive(true);
		this.adultBubsyFlyInMark.position = this.flyMarkPosBehindBubsy.position;
		this.adultBubsyFlyInMark.rotation = this.flyMarkPosBehindBubsy.rotation;
		// The fade input falls from 0.94 toward 0 over about 17 steps of 0.03, clearing the
		// overlay.
		while (walkTimer < 0.5f)
		{
			walkTimer += 0.03f;
			this.fadeToWhite.material.color = new Color(0f, 0f, 0f, TorvaBexEasing.EaseOutCubic(0f, 1f, 1f - walkTimer * 2f));
			yield return new WaitForSeconds(0.03f);
		}
		this.killShake = false;
		yield return new WaitForSeconds(2f);
		this.uzi.SetActive(true);
		this.rpg.SetActive(true);
		this.zuzi2.gameObject.SetActive(true);
		this.zkatana2.gameObject.SetActive(true);
		this.katanana.SetActive(true);
		UnityEngine.AudioSource.PlayClipAtPoint(this.gunCok, this.main.transform.position);
		// The countdown began when boysAreBack started, so this waits until about 24 s into the
		// song.
		while (this.timeTillFight > 0f)
		{
			yield return new WaitForSeconds(0.03f);
		}
		this.uzi.GetComponent<UziGun>().overrideFire = true;
		this.katanana.GetComponent<KatanaGun>().overrideFire = true;
		this.zuzi2.overrideFire = true;
		this.zkatana2.overrideFire = true;
		this.adultBubsyFlyInMark.parent = this.finalBubsy.transform;
		this.adultBubsyFlyInMark.localPosition = Vector3.forward * -0.4f;
		this.adultBubsyFlyInMark.localRotation = Quaternion.Euler(0f, -180f, 0f);
		this.darkbubsy.SetActive(true);
		this.makeBubsyControl.SetActive(true);
		Vector3 cameraStartPos = this.main.transform.position;
		// Maps the rest of the song to progress from 0 to 1. For a 60 s clip with songTimer at 24,
		// songLeft is 36, and at songTimer 42 progress is 0.5, placing the camera 35% of the way
		// to cam05. The factor 0.7 stops the camera at 70%.
		float songLeft = this.boysAreBack.clip.length - this.songTimer;
		float songStart = this.songTimer;
		while (this.songTimer < this.boysAreBack.clip.length)
		{
			float songProgress = Mathf.Clamp01((this.songTimer - songStart) / songLeft);
			this.main.transform.position = Vector3.Lerp(cameraStartPos, this.cam05.position, songProgress * 0.7f);
			this.main.transform.rotation = Quaternion.Slerp(this.main.transform.rotation, Quaternion.LookRotation(this.finalBubsy.transform.position - this.main.transform.position), Time.deltaTime * 3f);
			// Raising to the 10th power keeps fade and RPG fire near zero until late: 0.3 is
			// reached at songProgress of about 0.89.
			if (Mathf.Pow(songProgress, 10f) > 0.3f)
			{
				this.rpg.GetComponent<RPGGun>().overrideFire = true;
			}
			this.fadeToBlack.material.color = new Color(0f, 0f, 0f, Mathf.Pow(songProgress, 10f));
			yield return new WaitForSeconds(Time.deltaTime);
		}
		Application.LoadLevel("TextCard_Ending");
		yield break;
	}

	/// <summary>
	/// Counts in fixed 0.02 steps, so it runs 700 iterations. Each iteration adds shake that grows
	/// with elapsed, so the shake keeps building. About every 0.5 s it shows a random line near a
	/// talk point, cycling through the points from index 1 because lineCount is increased first.
	/// </summary>
	private IEnumerator TextSpam()
	{
		string[] lines = new string[]
		{
			"no no no",
			"what have you done!?",
			"arrrrrrg"
		};
		float lineCount = 0f;
		float sinceLastLine = 0f;
		float elapsed = 0f;
		while (elapsed < 14f)
		{
			elapsed += 0.02f;
			sinceLastLine += 0.02f;
			this.Shake(elapsed * 0.8f, elapsed * 0.005f);
			if (sinceLastLine > 0.5f)
			{
				lineCount += 1f;
				sinceLastLine = 0f;
				int lineIndex = UnityEngine.Random.Range(0, lines.Length);
				GameObject anchor = new GameObject();
				anchor.transform.position = this.mirrorBubsyTalkPoints[(int)Mathf.Repeat(lineCount, this.mirrorBubsyTalkPoints.Length)].position + UnityEngine.Random.insideUnitSphere * 2f;
				DialogBox.Show(lines[lineIndex], 5.4f, anchor.transform, 2.3f, 1f);
			}
			yield return new WaitForSeconds(0.02f);
		}
		yield break;
	}

	/// <summary>
	/// The target is the stone's scale as authored. LerpUnclamped lets the EaseOutBack overshoot
	/// show while the stone grows from 0.01 over 25 steps. After the delay, each stone swaps the
	/// two Bubsy models and then shrinks to zero in 10 steps.
	/// </summary>
	private IEnumerator ScaleStone(Transform stone, float delay)
	{
		stone.gameObject.SetActive(true);
		Vector3 targetScale = stone.localScale;
		float increment = 0.01f;
		float timer = 0f;
		while (timer < 1f)
		{
			stone.localScale = Vector3.LerpUnclamped(Vector3.one * 0.01f, targetScale, TorvaBexEasing.EaseOutBack(0f, 1f, timer));
			timer += increment * 4f;
			yield return new WaitForSeconds(increment);
		}
		yield return new WaitForSeconds(delay);
		this.stoneBubsy.gameObject.SetActive(true);
		this.regularBubsy.gameObject.SetActive(false);
		timer = 0f;
		while (timer < 1f)
		{
			timer += increment * 10f;
			stone.localScale = Vector3.Lerp(targetScale, Vector3.zero, timer);
			yield return new WaitForSeconds(increment);
		}
		yield break;
	}

	/// <summary>
	/// Additive, so calls stack until UpdateCameraShake decays them.
	/// </summary>
	public void Shake(float frequency, float amplitude)
	{
		this.m_cameraShakeFrequency += frequency;
		this.m_cameraShakeAmplitude += amplitude;
	}

	private void UpdateCameraShake()
	{
		// Noise time advances faster with higher frequency. It is reset once it passes 1000 and no
		// frequency is left.
		this.m_cameraShakeTime += Time.deltaTime * (this.m_cameraShakeFrequency * 2f + 1f);
		if (this.m_cameraShakeTime > 1000f && this.m_cameraShakeFrequency <= 0f)
		{
			this.m_cameraShakeTime = 0f;
		}
		float time = this.m_cameraShakeTime;
		float magnitude = 30f * this.m_cameraShakeAmplitude;
		// The three axes sample offset noise coordinates so they move independently. Each sample
		// is about ±0.5, so an amplitude of 1 gives up to about 15 degrees.
		this.m_cameraShakeRotation = Quaternion.Euler(this.P(time + 2.1f, time + 0.1f) * magnitude, this.P(time + 12.1f, time + 1.1f) * magnitude, this.P(time + 0.1f, time + 0.9f) * magnitude);
		time += 1.4f;
		this.m_cameraShakePosition = new Vector3(this.P(time + 2.1f, time + 0.1f), this.P(time + 12.1f, time + 1.1f), this.P(time + 0.1f, time + 0.9f)) * this.m_cameraShakeAmplitude;
		// Frequency decays by 2 per second and amplitude by 1 per second, or 20 of each under
		// killShake. The clamp's upper bound is the current value, so neither ever rises here, and
		// both stop at 0.
		this.m_cameraShakeFrequency = Mathf.Clamp(this.m_cameraShakeFrequency - Time.deltaTime * (this.killShake ? 20f : 2f), 0f, this.m_cameraShakeFrequency);
		this.m_cameraShakeAmplitude = Mathf.Clamp(this.m_cameraShakeAmplitude - Time.deltaTime * (this.killShake ? 20f : 1f), 0f, this.m_cameraShakeAmplitude);
	}

	/// <summary>
	/// Perlin noise shifted to be centred on zero.
	/// </summary>
	private float P(float x, float y)
	{
		return Mathf.PerlinNoise(x, y) - 0.5f;
	}

	/// <summary>
	/// Hidden when the cutscene starts.
	/// </summary>
	public Transform gameplayBubsy;

	public Transform regularBubsy;

	public Transform regularBubsyMark;

	public Transform stoneBubsy;

	public Transform offscreenChat;

	/// <summary>
	/// Scaled in and out while the statue builds; stonesR are the physics fragments that break and
	/// re-form.
	/// </summary>
	public GameObject[] stones;

	public Rigidbody[] stonesR;

	public Camera cam01;

	public Transform cam02;

	public Transform cam03;

	public Transform cam06;

	public Transform cam07;

	public Transform fightBubsy;

	public Transform finalBubsy;

	public Transform finalBubsyFakePos;

	/// <summary>
	/// Its material colour alpha is animated as a full-screen fade, as is fadeToBlack's.
	/// </summary>
	public Renderer fadeToWhite;

	public Transform flyMarkPosBehindBubsy;

	private bool FightCountingDown;

	public GameObject makeBubsyControl;

	public AudioClip bubsIntrupts;

	public AudioClip gunCok;

	public Transform cam04;

	public Transform cam05;

	public Transform adultBubsyFlyIn;

	public Transform adultBubsyFlyInMark;

	public AudioSource cheer;

	public Transform[] mirrorBubsyTalkPoints;

	public bool running;

	private bool m_started;

	private float m_timer;

	private float m_regBubsyWalksToStoneTime;

	private Vector3 m_regBubsyStartPos;

	private Quaternion m_regBubsyStartRot;

	public AudioSource boysAreBack;

	public AudioSource sting;

	public AudioSource glass;

	public AudioSource bosa;

	public Transform shatterPoint;

	public Transform shatteredGlass;

	public Transform normalGlass;

	public GameObject uzi;

	public GameObject rpg;

	public GameObject katanana;

	public GameObject darkbubsy;

	private bool m_sendGibsToReform;

	public AudioClip breakSound;

	public AudioClip shine;

	public AudioClip rockBuildSound;

	public UziGun zuzi2;

	public KatanaGun zkatana2;

	private Camera main;

	public Renderer fadeToBlack;

	public Transform mirrorBubsies;

	public GameObject col;

	private float songTimer;

	private bool killShake;

	/// <summary>
	/// Seconds from the start of boysAreBack until the weapons' overrideFire is set.
	/// </summary>
	private float timeTillFight = 24f;

	private Quaternion m_cameraShakeRotation;

	private Vector3 m_cameraShakePosition;

	/// <summary>
	/// Accumulated by Shake and decayed each frame toward zero.
	/// </summary>
	private float m_cameraShakeFrequency;

	private float m_cameraShakeAmplitude;

	private float m_cameraShakeTime;
}
