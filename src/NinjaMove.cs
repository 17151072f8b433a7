/*
 * Drives a waypoint-following enemy ninja. Each waypoint entry reads that Waypoint's action and
 * switches the ninja to throwing, running, climbing, jumping or removal. FixedUpdate then moves
 * the ninja or times its throw from a set of flags checked in a fixed priority. Hits arrive
 * through ExternalTrigger, which reports the kill to the LevelController, drops carried gold,
 * hands the body to physics and pushes it; after killWait seconds a kill effect spawns and the
 * object is destroyed. Subclasses override Throw, Grab, Hit and Reset to vary behaviour per ninja
 * type.
 */
using UnityEngine;

public class NinjaMove : Follower {
	public enum NinjaAction { NONE = 0, JUMP = 1, RUN = 2, THROW = 3, CLIMB = 4 }
	private const float LANDING_BUFFER = 5.0f;

	/// <summary>
	/// Sent to the LevelController on kill and reset so it knows which kind of ninja this was;
	/// subclasses supply it through their constructors.
	/// </summary>
	public readonly string ninjaType;
	public Transform ninjaMesh;
	public Transform armature;
	public Transform grabPos;
	public GameObject killEffect;
	private GameObject player;
	
	public GameObject starPrefab;
	public float shurikenStrength = Constants.SHURIKEN_HIT_STRENGTH;
	public float shurikenForce = 500f;
	/// <summary>
	/// Star spawn offset in the ninja's local frame. If the ninja is turned 90 degrees about y, (0,
	/// 2.5, 2) becomes about (2, 2.5, 0).
	/// </summary>
	private Vector3 ninjaStarRelativePos = new Vector3(0.0f, 2.5f, 2f);
	
	private bool isKilled = false;
	private float killTime;
	/// <summary>
	/// Seconds between the kill and the kill effect plus destruction.
	/// </summary>
	public float killWait = 2.0f;
	
	public float runSpeed;
	public float climbSpeed;
	public float jumpSpeed;
	public float throwTime;
	/// <summary>
	/// A star spawns once Time.time passes throwTimeStart + throwTime + throwWait; with 0.5 and 1.0
	/// that is 1.5 seconds after Throw.
	/// </summary>
	public float throwWait;
	protected bool isRunning;
	protected bool isClimbing;
	protected bool isJumping;
	protected bool isThrowing;
	protected bool awaitingThrow;
	private Transform currentWaypoint;
	private Transform nextWaypoint;
	
	private NinjaAction currentAction;
	private NinjaAction prevAction;
	
	private float throwTimeStart;
	/// <summary>
	/// When set, FixedUpdate takes the ragdoll branch ahead of every other state.
	/// </summary>
	public bool isRag;
	private bool applyRagForce;
	
	private GameObject ninjaStar;
	/// <summary>
	/// Every rigidbody in this object and its children, toggled together by setKinematics.
	/// </summary>
	private Rigidbody[] rb;
	
	private float dissolveRate = 8f;
	private float dissolveMult;
	private bool dissolve;
	private Material dissolveMaterial;
	
	private Vector3 dir;
	private Vector3 pos;
	
	private Vector3 updatePos;
	
	private LevelController levelController;
	
	private bool hasGold;
	private Gold gold;
	
	private Animator animator;
	
	private AudioManager audioManager;

	/// <summary>
	/// Whether the landing animation has been started during the current jump; Jump resets it.
	/// </summary>
	private bool land = false;

	/// <summary>
	/// Subclasses pass their fixed type string here.
	/// </summary>
	public NinjaMove(string ninjaType) {
		this.ninjaType = ninjaType;
	}
	
	// Use this for initialization
	private void Start () {	
		dir = new Vector3(1.0f, 0.0f, 0.0f);
		pos = base.transform.position;
		updatePos = dir * 0.2f;
		
		GameObject levelControllerObject = GameObject.FindWithTag("LevelController");
		if (levelControllerObject != null) {
			levelController = levelControllerObject.GetComponent<LevelController>();
		}
		else {
			Debug.LogError("Cannot find Level Controller");
		}
		
		animator = GetComponent<Animator>();
		
		audioManager = FindObjectOfType<AudioManager>();
		
		hasGold = false;
		
		rb = GetComponentsInChildren<Rigidbody>();
		
		player = GameObject.FindGameObjectWithTag("Player");
		// The body starts animated, with physics off on every rigidbody until a kill or isRag
		// hands it to physics; rb must be filled first.
		setKinematics(true);
	}

	public bool IsKilled () {
		return this.isKilled;
	}
	
	/// <summary>
	/// Only aligns the mesh rotation with the start waypoint; dest is not read.
	/// </summary>
	public void SetWaypoint(Transform start, Transform dest) {
		ninjaMesh.transform.rotation = start.rotation;
	}

	/// <summary>
	/// Both waypoints are stored for movement and PostThrow before dispatching. The current
	/// waypoint must carry a Waypoint component. An action matching none of the five cases leaves
	/// the state unchanged.
	/// </summary>
	public override void OnWayPointEnter(Transform currentWaypoint, Transform nextWaypoint) {
		this.currentWaypoint = currentWaypoint;
		this.nextWaypoint = nextWaypoint;
		
		WaypointAction thisAction = currentWaypoint.GetComponent<Waypoint>().action;
		
		if(thisAction.Equals(WaypointAction.ACTION_THROW)) {
			Throw(currentWaypoint, nextWaypoint);
		} else if(thisAction.Equals(WaypointAction.ACTION_RUN)) {
			Run(currentWaypoint, nextWaypoint);
		} else if(thisAction.Equals(WaypointAction.ACTION_CLIMB)) {
			Climb(currentWaypoint, nextWaypoint);
		} else if(thisAction.Equals(WaypointAction.ACTION_JUMP)) {
			Jump(currentWaypoint, nextWaypoint);
		} else if(thisAction.Equals (WaypointAction.ACTION_RESET)) {
			Reset();
		}
	}
	
	/// <summary>
	/// currentAction is what KillNinja receives. Climb does not call this, so a ninja killed while
	/// climbing reports its previous action.
	/// </summary>
	private void updateAction(NinjaAction newAction) {
		prevAction = currentAction;
		currentAction = newAction;
	}
	
	private void setKinematics(bool isKinematic) {
		foreach(Rigidbody r in rb) {
			r.isKinematic = isKinematic;
		}
	}
	
	/// <summary>
	/// Gold parented under anything not tagged GoldBags is left alone, and only one bag fits at
	/// grabPos. The grabbed bag is snapped to the grab point and marked as not dropped.
	/// </summary>
	public virtual void Grab(Gold g) {
		if(g.transform.parent != null && !g.transform.parent.tag.Equals("GoldBags")) {
			return;
		}
		if(grabPos.childCount == 0) {
			gold = g;
			gold.hasDropped = false;
			gold.transform.parent = grabPos.transform;
			gold.transform.localPosition = Vector3.zero;
			hasGold = true;
		}
	}
	
	/// <summary>
	/// The start time feeds FixedUpdate's throw timer. isRunning is left as it is, and because
	/// FixedUpdate checks it first, a ninja still flagged as running never reaches the throw
	/// branch.
	/// </summary>
	protected virtual void Throw(Transform currentWaypoint, Transform nextWaypoint) {
		updateAction(NinjaAction.THROW);
		
		isThrowing = true;
		awaitingThrow = true;
		
		throwTimeStart = Time.time;
		
		animator.SetBool("throw", true);
		
		Waypoint wayPointInfo = currentWaypoint.GetComponent<Waypoint>();
		if(wayPointInfo != null && wayPointInfo.lookDirection != null)
			transform.LookAt(wayPointInfo.lookDirection.position);
		else
			transform.LookAt(player.transform.position);
	}
	
	/// <summary>
	/// Faces the waypoint's lookDirection if one is set, otherwise the next waypoint, and then
	/// moves forward while running.
	/// </summary>
	protected virtual void Run(Transform currentWaypoint, Transform nextWaypoint) {
		updateAction(NinjaAction.RUN);
		
		Waypoint wayPointInfo = currentWaypoint.GetComponent<Waypoint>();
		if(wayPointInfo != null && wayPointInfo.lookDirection != null)
			transform.LookAt(wayPointInfo.lookDirection.position);
		else
		transform.LookAt(nextWaypoint.position);

		isRunning = true;
		
		animator.SetBool("run", true);
	}
	
	/// <summary>
	/// isThrowing and currentAction are left untouched here; climbing faces the player.
	/// </summary>
	protected virtual void Climb(Transform currentWaypoint, Transform nextWaypoint) {
		isRunning = false;
		isJumping = false;
		
		isClimbing = true;
		
		transform.LookAt(player.transform.position);
	}
	
	/// <summary>
	/// Clearing land lets the landing sequence in FixedUpdate replay for this jump.
	/// </summary>
	protected virtual void Jump(Transform currentWaypoint, Transform nextWaypoint) {
		isRunning = false;
		isClimbing = false;
		
		isJumping = true;
		land = false;
		
		updateAction(NinjaAction.JUMP);
		
		Waypoint wayPointInfo = currentWaypoint.GetComponent<Waypoint>();
		if(wayPointInfo != null && wayPointInfo.lookDirection != null)
			transform.LookAt(wayPointInfo.lookDirection.position);
		else
			transform.LookAt(player.transform.position);

		animator.SetBool("jump", true);
	}
	
	/// <summary>
	/// Ends the throw animation and resumes running toward the stored next waypoint.
	/// </summary>
	private void PostThrow() {
		isThrowing = false;
		animator.SetBool("throw", false);

		//Let's just assume we were running before for now
		Run(currentWaypoint, nextWaypoint);
	}
	
	protected virtual void Hit(Vector3 position, Collider collider) {
		levelController.KillNinja(ninjaType, position, collider, currentAction);
	}
	
	/// <summary>
	/// Marks this ninja type inactive and, if it carries gold, tells the LevelController to remove
	/// that gold before the object goes.
	/// </summary>
	protected virtual void Reset() {
		levelController.setNinjaActive(ninjaType, false);
		
		if(hasGold) {
			levelController.removeGold();
		}
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Only a living ninja picks up gold it touches.
	/// </summary>
	protected void OnTriggerEnter(Collider obj) {
		if (obj.gameObject.CompareTag ("Gold") && !isKilled) {
			Gold g = obj.gameObject.GetComponent<Gold>();
			Grab(g);
		}
	}

	/// <summary>
	/// The push follows the projectile, with y and z clamped to at least 1. For example, a velocity
	/// of (0, -3, 5) becomes (0, 1, 5), normalises to about (0, 0.196, 0.981), scales to (0, 49,
	/// 245), and ends as (0, 149, 345). A shuriken sticks on every call, while the kill runs only
	/// once.
	/// </summary>
	private void ExternalHit(Collider externalCollider, Collider ninjaCollider) {
		Vector3 extVelocity = externalCollider.gameObject.rigidbody.velocity; 
		
		if (extVelocity.y < 1.0f) {
			extVelocity.y = 1.0f;
		}
		if (extVelocity.z < 1.0f) {
			extVelocity.z = 1.0f;
		}
		Vector3 extDir = extVelocity.normalized;
		Vector3 extForce = extDir * 250.0f;
		extForce.y += 100.0f;
		extForce.z += 100.0f;

		if (externalCollider.CompareTag ("Shuriken")) {
			Shuriken shurikenInfo = externalCollider.GetComponent<Shuriken> ();
			shurikenInfo.Stick (ninjaCollider.gameObject);
		}

		if(!isKilled) {
			Hit (externalCollider.transform.position, ninjaCollider);

			if(hasGold) {
				gold.setDropped(true, base.transform.position);
				hasGold = false;
			}
			// Physics takes over the body and the animator stops overriding the bones before the
			// impulse is applied to the armature.
			setKinematics(false);
			animator.enabled = false;
			
			// Starts the killWait countdown that FixedUpdate checks.
			killTime = Time.time;
			
			isKilled = true;
			
			armature.rigidbody.AddForce(extForce, ForceMode.Impulse);
		}
	}

	public void ExternalTrigger(Collider externalCollider, Collider ninjaCollider) {
		ExternalHit(externalCollider, ninjaCollider);
	}
	
	/// <summary>
	/// Only the first true branch runs each step, in the order rag, killed, running, throwing,
	/// climbing, jumping.
	/// </summary>
	void FixedUpdate () {
		if(isRag) {
			setKinematics(false);
			animator.enabled = false;
			if(applyRagForce) {
				armature.rigidbody.AddForceAtPosition(Vector3.forward * shurikenStrength, armature.collider.transform.position);
				applyRagForce = false;
			}
		} else if (isKilled) {
			// The effect spawns where the armature fell and is removed after its particle duration
			// plus start lifetime, for example 1 + 2 = 3 seconds.
			if (Time.time > killTime + killWait) {
				
				Vector3 extKilledPos = armature.transform.position;
				
				GameObject tempObject = (GameObject) Instantiate(killEffect, extKilledPos, Quaternion.identity);
				if(tempObject.audio != null) {
					tempObject.audio.volume = audioManager.GetSfxVolume();
				}
				Destroy(tempObject, tempObject.particleSystem.duration + tempObject.particleSystem.startLifetime);
				
				Destroy(this.gameObject);
			}
		} else if(isRunning) {
			// The ninja moves runSpeed units per physics step, not scaled by time, and only while
			// the animator is in the Run state; the run trigger bool is cleared once that state is
			// reached.
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Run")) {
				transform.position += transform.forward * runSpeed;
				animator.SetBool("run", false);
				
			}
		} else if(isThrowing) {
			if(Time.time > throwTimeStart + throwTime + throwWait) {
				Vector3 newPos = transform.rotation * ninjaStarRelativePos;
				Vector3 starPos = transform.position + newPos;

				// The star spawns at the rotated offset, is aimed at the player, and is pushed
				// along its forward axis with shurikenForce.
				ninjaStar = (GameObject) Instantiate(starPrefab, starPos, starPrefab.transform.rotation);
				
				ninjaStar.transform.LookAt(player.transform.position);
				
				ninjaStar.rigidbody.AddForce(ninjaStar.transform.forward * shurikenForce);
				PostThrow();
			} else if(awaitingThrow && Time.time > throwTimeStart + throwWait) {
				awaitingThrow = false;
			}
		} else if(isClimbing) {
			// There is no arrival check; the next waypoint's entry changes the state.
			Vector3 climbDirection = (nextWaypoint.position - transform.position).normalized;
			transform.position += climbDirection * climbSpeed;
		} else if(isJumping) {
			// Inside LANDING_BUFFER units, the first frame sets land and later frames clear jump.
			if(Vector3.Distance(transform.position, nextWaypoint.position) < LANDING_BUFFER) {
				if(!land) {
					animator.SetBool("land", true);
					land = true;
				} else {
					animator.SetBool("jump", false);
				}
			}
			// The ninja keeps moving jumpSpeed units per step toward the waypoint while the
			// landing animation plays.
			Vector3 jumpDirection = (nextWaypoint.position - transform.position).normalized;
			transform.position += jumpDirection * jumpSpeed;
		}
	}
}
