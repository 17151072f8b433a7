using UnityEngine;

/// <summary>
/// Gold that can fall to rest at baseY once dropped, then fades and removes itself when the level
/// completes.
/// </summary>
public class Gold : MonoBehaviour {
			
	public GameObject particleEffect;
	public float fadeRate = 1.0f;
	public float fallRate = 1.0f;
	
	GameObject peInstance;
	Vector3 peOffset = new Vector3(0, -0.65f, 0);
	float baseY = 0.9f;
	float alpha = 1.0f; // Will fade out when the level is complete.
	const float MAX_ALPHA = 1.0f;
	bool levelComplete;
	bool peStarted;
	
	public bool hasDropped {get; set;}
	
	
	Quaternion initRotation;	
	float origZ;
	
	// Use this for initialization
	void Start () {
		levelComplete = false;
		peStarted = false;
		hasDropped = false;
		
		initRotation = transform.localRotation;
		
		// World z is stored because falling rewrites world position; after unparenting, local and
		// world z differ.
		origZ = transform.position.z; // Note: cannot reference localPosition.z, it is different!
	}
	
	// FixedUpdate is called once per physics step
	void FixedUpdate () {
	
		if (hasDropped)
		{
			if (transform.position.y > baseY)
			{
				// Get the next fall distance.
				float fallDistance = transform.position.y - fallRate * Time.deltaTime;
			
				// Make sure you didn't blow past normal 'baseY'.
				if (fallDistance < baseY)
				{
					// Correct
					fallDistance = baseY;
					// Falling stops once gold reaches baseY; gold already at or below baseY never
					// moves.
					hasDropped = false;
				}
			
				transform.position = new Vector3(transform.position.x, fallDistance, origZ);
			}
		}
	
		if (levelComplete)
		{
			if (!peStarted)
			{
				// The particle effect is spawned only once, guarded by peStarted, while the fade
				// runs every step.
				GameObject fade = (GameObject)Instantiate(particleEffect, transform.position, particleEffect.transform.localRotation);
				
				fade.transform.position += peOffset;
				
				// DESTROY THE PARTICLE EFFECT WHEN DONE
				Destroy(fade, fade.particleSystem.duration + fade.particleSystem.startLifetime);
				
				peStarted = true;
			}
			
			// The gold fades out.
			alpha -= (1.0f/fadeRate) * Time.deltaTime;
					
			renderer.material.SetFloat("_Alpha", alpha);
			
			// Destroy the gold once it has faded out.
			if (alpha <= 0)
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void setLevelComplete(bool levelComplete)
	{
		this.levelComplete = levelComplete;
	}
	
	public void setDropped(bool dropped, Vector3 position)
	{
		Vector3 newPosition = new Vector3(position.x, 
			transform.position.y, 
			position.z);
		
		// Unparented first so the carrier's movement no longer drags the gold and world
		// coordinates apply directly.
		this.transform.parent = null;
		// Restores the rotation from Start, dropping any tilt picked up while carried.
		transform.localRotation = transform.rotation = initRotation;
		
		// Keeps the current height and takes only x and z from the drop point, so the fall starts
		// where the gold was.
		transform.position = newPosition;
		// The fall keeps the drop z.
		origZ = newPosition.z;
		
		hasDropped = dropped;
	}
		
}
