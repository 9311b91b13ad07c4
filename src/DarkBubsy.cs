/*
 * Flies an enemy toward barn.enemy each frame until something hits it, then runs a death sequence.
 * The trigger and collision handlers match the other object by name, make the rigidbody
 * non-kinematic, push it, and start Die. Die reports a kill type to weap, plays the jump
 * animation, removes itself from barn, blinks for about two seconds and then deactivates the
 * object. m_dieing is shared state: it stops movement, blocks further hits and lets Update play
 * the death cry once.
 */
using UnityEngine;
using System.Collections;

public class DarkBubsy : MonoBehaviour {
	public float speed = 2;
	bool m_dieing;
	public DarkBubsyBarn barn;
	public WeaponManager weap;
	bool m_hasPlayedDeathCry;
	public AudioSource source;

	float startHeight;
	// Use this for initialization
	void Start () {
		transform.GetChild(0).GetComponent<Animation>().wrapMode = WrapMode.Loop;
		// The spawn height becomes a ceiling: Update keeps the enemy no more than 0.4 above it.
		startHeight = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_dieing && !m_hasPlayedDeathCry) {
			m_hasPlayedDeathCry = true;
			source.pitch = Random.Range(0.95f, 1.05f);
			source.Play ();
		}

		if (!m_dieing) {
			// Aims 0.4 above the target; normalizing makes speed a rate in units per second.
			Vector3 diff = (barn.enemy.position + Vector3.up * 0.4f - transform.position).normalized;
			transform.position += diff * speed * Time.deltaTime;

			Vector3 p = transform.position;
			// Only upward drift is limited; the low bound leaves descent effectively free.
			p.y = Mathf.Clamp (p.y, -1000, startHeight + 0.4f);
			transform.position = p;
			transform.rotation = Quaternion.LookRotation(diff);
		}
	}

	public	void Hit(Vector3 boomPosition, float boomRadius, float boomForce){
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().AddExplosionForce(boomForce, boomPosition, boomRadius, 2.3f, ForceMode.VelocityChange);
		GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 32, ForceMode.VelocityChange);

		// Area blasts report kill type 1, while the gun and sword paths report 0.
		StartCoroutine(Die(1));
	}

	IEnumerator Die(int killType){
		weap.MarkKill(killType);
		
		transform.GetChild(0).GetComponent<Animation>().CrossFade("jump", 0.1f);
		// This is set before the first yield so that movement and further hits stop this same
		// frame.
		m_dieing = true;
		
		barn.Remove(this);
		
		yield return new WaitForSeconds(1);
		
		var render = transform.GetChild(0).GetChild(0).GetComponent<Renderer>();
		float t = 0;
		// Steps of 0.1 up to 2 give about twenty toggles, one every 0.1 seconds, so roughly two
		// seconds of blinking.
		while (t < 2) {
			t += 0.1f;
			render.enabled = !render.enabled;
			yield return new WaitForSeconds(0.1f);
		}
		gameObject.SetActive(false);
	}

	public void OnCollisionEnter(Collision collision){
		if (m_dieing) {
			return;
		}
		if (collision.collider.name == "BoomSword") {
			StartCoroutine(Die(0));
		}
	}

	public void OnTriggerEnter(Collider other){
		if (m_dieing) {
			return;
		}

		if (other.name == "BoomVolume(Clone)") {
			// The blast radius is twice the extents' length, which is the full diagonal of the
			// trigger's bounds.
			Hit (other.bounds.center, other.bounds.extents.magnitude * 2, 11);
		}else if (other.name == "BoomVolumeGun") {
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().AddForce(other.transform.forward * 8 + Vector3.up * 2, ForceMode.VelocityChange);
			GetComponent<Rigidbody>().AddTorque(Vector3.up * 11690, ForceMode.VelocityChange);
			GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 32, ForceMode.VelocityChange);

			StartCoroutine(Die(0));
		}else if (other.name == "BoomSword") {
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().AddForce(other.transform.right * -13 + Vector3.up * 1, ForceMode.VelocityChange);
			GetComponent<Rigidbody>().AddTorque(Vector3.up * 11690, ForceMode.VelocityChange);
			GetComponent<Rigidbody>().AddTorque(Random.onUnitSphere * 32, ForceMode.VelocityChange);

			StartCoroutine(Die(0));
		}
	}
}
