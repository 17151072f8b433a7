/*
 * A thrown star that spins until it sticks to what it hits. Start sorts the object's AudioSources
 * by clip name into hit, metal-hit and ninja-hit sounds and sets the throw sound's volume. A
 * collision with an enemy star plays a one-time metal effect, while most other collisions call
 * Stick. Stick freezes the rigidbody, parents the star to its target, plays the matching sound and
 * disables the collider. NinjaMove also calls Stick when a star hits a ninja.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour {
	/// <summary>
	/// Seconds a metal-hit effect object lives.
	/// </summary>
	private const float HIT_TIMEOUT = 1.0f;

	/// <summary>
	/// A value of -1 keeps the star until something else destroys it.
	/// </summary>
	public float aliveTimeSec;

	public GameObject particleTrail;
	public GameObject trailRenderer;
	public GameObject hitEffectPrefab;

	private AudioManager audioManager;
	private AudioSource hitAudio;
	private AudioSource metalHitAudio;
	private AudioSource ninjaHitAudio;

	public Transform shurikenMesh;
	public float spinRate;

	private bool stuck = false;
	/// <summary>
	/// Consumed on first use, so a star shows at most one metal-hit effect.
	/// </summary>
	public bool hasHitEffect = true;

	public bool isStuck() {
		return stuck;
	}

	// Use this for initialization
	protected virtual void Start () {
		audioManager = FindObjectOfType<AudioManager>();

		AudioSource[] allaudio = GetComponents<AudioSource>();
		foreach(AudioSource audio in allaudio) {
			// Every AudioSource needs a clip because its name is read; sources with other clip
			// names are ignored.
			if(audio.clip.name.Equals("ShurikenHit")) {
				hitAudio = audio;
			} else if (audio.clip.name.Equals("metal-ping")) {
				metalHitAudio = audio;
			} else if (audio.clip.name.Equals("ShurikenHitNinja")) {
				ninjaHitAudio = audio;
			} else if (audio.clip.name.Equals("shurikenThrow3")) {
				audio.volume = audioManager.GetSfxVolume();
			}
		}
	}
	
	/// <summary>
	/// Awake runs during Instantiate, before Start, so aliveTimeSec must already be set on the
	/// prefab.
	/// </summary>
	private void Awake() {
		// destroy after aliveTimeSec seconds
		if(aliveTimeSec != -1)
			Destroy (this.gameObject, aliveTimeSec);
	}
	
	private void FixedUpdate () {
		if(!stuck) {
			// The mesh turns spinRate degrees about its local z axis each physics step.
			shurikenMesh.transform.Rotate(0.0f, 0.0f, spinRate, Space.Self);
		}
	}
	
	protected virtual void OnCollisionEnter (Collision collision) {
		// Against an enemy star the star does not stick and keeps flying.
		if (collision.gameObject.CompareTag("NinjaShuriken")) {
			if(hasHitEffect) {
				GameObject tempObject = (GameObject) Instantiate(hitEffectPrefab, base.transform.position, Quaternion.identity);
				Destroy (tempObject, HIT_TIMEOUT);
				hasHitEffect = false;

				if(metalHitAudio != null) {
					metalHitAudio.volume = audioManager.GetSfxVolume();
					metalHitAudio.Play ();
				}
			}
		} else if (!collision.gameObject.CompareTag("NinjaCollider") && !collision.gameObject.CompareTag("Shuriken")) {
			Stick (collision.gameObject);
		}
		
		// Trails stop on any collision, including ones that do not stick.
		trailRenderer.GetComponent<TrailRenderer>().enabled = false;
		if (particleTrail != null) {
			Destroy(particleTrail.gameObject);
		}
	}

	public void Stick (GameObject hitObject) {

		stuck = true;
		// The velocity is zeroed only while the body is still simulated; a body that is already
		// kinematic is left as it is.
		if(!gameObject.rigidbody.isKinematic) {
			gameObject.rigidbody.velocity = Vector3.zero;
			gameObject.rigidbody.isKinematic = true;
		}
		// Parenting makes the star ride along with the target, for example a ragdolling ninja
		// limb.
		this.transform.parent = hitObject.transform;

		if(hitObject.CompareTag("Ninja") || hitObject.CompareTag("NinjaCollider")) {
			if(ninjaHitAudio != null) {
				ninjaHitAudio.volume = audioManager.GetSfxVolume();
				ninjaHitAudio.Play ();
			}
		} else {
			if(hitAudio != null) {
				hitAudio.volume = audioManager.GetSfxVolume();
				hitAudio.Play ();
			}
		}

		// With the collider off, a stuck star raises no further collisions.
		this.collider.enabled = false;
	}
}
