/*
 * Moves the camera forward by one room's depth along world Z whenever isMoving is set, then hands
 * control to the LevelController for the next level. setMoving stamps the start time and a fresh
 * target. FixedUpdate advances at initialSpeed until timeToAccelerate has passed, then at
 * fullSpeed, swapping the slow footstep sound for a whoosh once. When the camera comes within
 * buffer of the target it snaps there, and DestReached clears the flags and calls NextLevel.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

	public float initialSpeed = 2f;
	public float fullSpeed = 10f;
	public float timeToAccelerate = 2f;

	public bool isMoving;

	Vector3 endPos;
	float startMoveTime;
	Vector3 direction;
	bool first;

	AudioSource audioFootstepSlow;
	AudioSource audioWoosh;
	bool footstepQuick;

	LevelController lc;

	float buffer = 1f;

	// Use this for initialization
	void Start () {
		// The direction is computed once here from a pure Z offset, so every later move travels
		// along that same unit Z axis.
		endPos = transform.position + new Vector3 (0, 0, Constants.ROOM_TRANSLATION_Z);
		direction = (endPos - transform.position).normalized;

		lc = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();

		//register the movement sounds
		AudioSource[] sources = GetComponents<AudioSource>();
		AudioManager audioManager = FindObjectOfType<AudioManager>();
		// Sounds are matched by clip name, so a source whose clip has any other name leaves its
		// field null; the null checks below allow for that.
		foreach(AudioSource source in sources) {
			if(source.clip.name.Equals("FootStepsSlow3")) {
				audioFootstepSlow = source;
				audioManager.RegisterSound(audioFootstepSlow, AudioManager.AUDIO_TYPE.SFX, true);
			} else if(source.clip.name.Equals("Motion Whoosh 8")) {
				audioWoosh = source;
				audioManager.RegisterSound(audioWoosh, AudioManager.AUDIO_TYPE.SFX, true);
			}
		}
	}

	public void setMoving() {
		isMoving = true;
		startMoveTime = Time.time;
		// The target is taken from the current position, so each call moves exactly one more room.
		endPos = transform.position + new Vector3(0, 0, Constants.ROOM_TRANSLATION_Z);
		if(audioFootstepSlow != null) {
			audioFootstepSlow.Play();
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if(isMoving && first) {
			setMoving();
			first = false;
		}

		if(isMoving) {
			float speed;
			// Example: with timeToAccelerate 2, a move begun at time 10 runs at 2 units per second
			// until time 12, then at 10.
			if(Time.time > startMoveTime + timeToAccelerate) {
				speed = fullSpeed;
				// footstepQuick makes the sound swap happen only once per move; DestReached resets
				// it for the next room.
				if(!footstepQuick) {
					if(audioFootstepSlow != null) {
						audioFootstepSlow.Stop();
					}
					if(audioWoosh != null) {
						audioWoosh.Play();
					}
					footstepQuick = true;
				}
			} else {
				speed = initialSpeed;
			}

			Vector3 nextPos = transform.position + (direction * (speed * Time.deltaTime));
			transform.position = nextPos;
			if(Vector3.Distance(transform.position, endPos) < buffer) {
				// Snapping to endPos removes leftover distance, so the next setMoving starts from
				// an exact room boundary.
				this.transform.position = endPos;
				DestReached();
			}
		}
	}

	void DestReached() {
		this.isMoving = false;
		//send any notifications

		lc.NextLevel();
		if(audioWoosh != null) {
			audioWoosh.Stop();
		}
		footstepQuick = false;
	}
}
