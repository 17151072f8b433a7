using UnityEngine;
using System.Collections;

public class MyPlayer : MonoBehaviour
{

	public GameObject levelControllerObject;
	private LevelController levelController;

	public int shurikenCount { get; set; }
	private bool reloading;
	private GameObject reloadText;
	private UISlider reloadBar;
	private ParticleSystem reloadPS;
	public int numShields;
	private UILabel shieldInventoryLabel;
	private bool shieldActive;
	private float shieldDuration = 1f;
	
	private Camera guiCam;

	private bool isMoving;
	private bool isDead;

	//Cross Hair info
	private UISprite crossHair;
	private bool crossHairActive;

	private WeaponManager weaponManager;
	private AudioManager audioManager;

	private bool gameStarted;
	private bool firstFrame;
	private bool allowThrow = true;
	/// <summary>
	/// Read once when the component is built, so a later change to the screen size does not move
	/// this threshold.
	/// </summary>
	private readonly int MIN_CLICK_HEIGHT = Screen.height / 5;

	private void Start ()
	{
		weaponManager = WeaponManager.Instance;
		levelController = levelControllerObject.GetComponent<LevelController> ();
		if (levelController == null) {
			Debug.LogError ("critical error, in player, level controller cannot be found.");
		}

		crossHair = GameObject.Find ("Crosshair_NGUI").GetComponent<UISprite> ();
		crossHair.gameObject.SetActive (false);

		guiCam = GameObject.Find ("GUICam").GetComponent<Camera> ();
	}

	public void SetGameStart(bool gameStarted) {
		this.gameStarted = gameStarted;
	}

	public void SetMoving (bool moving)
	{
		isMoving = moving;
	}

	/// <summary>
	/// Presses in the bottom fifth of the screen (y below MIN_CLICK_HEIGHT) never throw. This
	/// leaves that strip for UI.
	/// </summary>
	private bool AllowThrow (Vector3 throwPosStart)
	{
		// Checks the game state first, so WeaponManager.AllowFire is only asked when a throw is
		// otherwise possible.
		if (!this.gameStarted || LevelDefinitions.PAUSED || this.isDead || this.isMoving || throwPosStart.y < MIN_CLICK_HEIGHT) {
			return false;
		} else {
			return this.weaponManager.AllowFire ();
		}
	}

	private void Update ()
	{
		// The decision is taken on press and held until release. A release with no matching press
		// reuses the last decision.
		if(Input.GetMouseButtonDown(0)) {
			allowThrow = AllowThrow(Input.mousePosition);
		}
		if (Input.GetMouseButtonUp(0) && allowThrow) {
			Vector3 swipeVector = calculateThrowDirectionVector(Input.mousePosition);
			// A zero vector means the ray hit nothing within 50 units.
			if(swipeVector != Vector3.zero) {
				weaponManager.Fire(transform.position, swipeVector);
			} else {
				Debug.Log("Warning : for some reason swipe did not result in ray cast collision");
			}
		}

		// exit level on escape - android exit key
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is the Android back key, so pressing it leaves for level select.
			Application.LoadLevel("LevelSelectScene");
		}
	}
	
	
	/*
	 * HELPER/UTILITY METHODS START HERE
	 */

	private void ShowCrosshair(Vector3 position) {
		crossHair.gameObject.SetActive(true);
		UpdateCrossHairPosition(position);
		this.crossHairActive = true;
	}
	
	private void UpdateCrossHairPosition(Vector3 position)
	{
		Vector3 relativePosition = position;
		
		relativePosition.x = Mathf.Clamp01(relativePosition.x / Screen.width);
		relativePosition.y = Mathf.Clamp01(relativePosition.y / Screen.height);
		
		crossHair.transform.position = guiCam.ViewportToWorldPoint(relativePosition);
		
		// Only an orthographic GUI camera needs the NGUI half-pixel offset to keep the sprite
		// aligned.
		if (guiCam.isOrthoGraphic)
		{
			crossHair.transform.localPosition = NGUIMath.ApplyHalfPixelOffset(
				crossHair.transform.localPosition, 
				crossHair.transform.localScale);
		}
		
		crossHair.MarkAsChanged();
	}
	
	/// <summary>
	/// Hides the crosshair after one second, unless ShowCrosshair ran during the wait and set
	/// crossHairActive back to true.
	/// </summary>
	private IEnumerator FadeCrosshair()
	{
		this.crossHairActive = false;
		yield return new WaitForSeconds(Constants.GUI_CROSSHAIR_DURATION);
		
		// If nobody called ShowCrosshair() whilst we where waiting
		if (!this.crossHairActive)
		{
			crossHair.gameObject.SetActive(false);
		}
	}
	
	//cast a ray toward the touched screen point and return the point it hits
	private Vector3 calculateThrowDirectionVector(Vector3 targetPosition)
	{
		//methods return value
		Vector3 throwVector = Vector3.zero;

		//cast ray toward the target screen point
		Ray touchLocation = Camera.main.ScreenPointToRay(targetPosition);
		RaycastHit hit;
		//apply raycast to objects in scene
		if (Physics.Raycast(touchLocation, out hit, Constants.MAX_RAY_DIST))
		{
			Vector3 playerPosition = transform.position;
			//apply z offset to player
			playerPosition.z += Constants.SHURIKEN_Z_OFFSET;
			Vector3 endPoint = hit.point;
			throwVector = endPoint - playerPosition;
			Debug.DrawRay(playerPosition, throwVector, Color.blue, 3.0f);
			// The hit point itself is returned, not throwVector. Fire therefore gets a world
			// point, and the offset math above only feeds the debug ray.
			return hit.point;
			
		}
		return throwVector;
	}

	private IEnumerator UseShield ()
	{
		// Takes one shield, then makes the player immune to shuriken for shieldDuration seconds.
		numShields--;
		// Nothing assigns a shield count label, so the count is shown only where one exists.
		if (shieldInventoryLabel != null) {
			shieldInventoryLabel.text = this.numShields.ToString ();
		}
		shieldActive = true;
		yield return new WaitForSeconds (shieldDuration);
			
		shieldActive = false;
	}

	// check if player is hit by ninja shuriken
	private void OnTriggerEnter (Collider obj)
	{		
		if (obj.gameObject.CompareTag ("NinjaShuriken")) {
			NinjaShuriken ninjaShuriken = obj.gameObject.GetComponent<NinjaShuriken> ();
			// A star that has already touched something other than the player is harmless.
			if (ninjaShuriken.isBenign) {
				return;
			}
			Debug.Log ("YOU ARE HIT");

			// Only an unblocked hit kills the player and stops further throws.
			if (!shieldActive) {
				if (numShields > 0) {
					StartCoroutine (UseShield ());
				} else {
					isDead = true;
					levelController.GameOver (false);
				}
			}
		}
	}
}
