/*
 * Plays a one-shot power-up burst as soon as the component starts, which for gold ninjas happens
 * when GoldNinjaMove enables it. It deletes its children and spawns the explosion and gold
 * particle effects at the center's position. Each effect is scheduled for removal, and then its
 * own object is destroyed.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {
	public Transform center;
	public GameObject explosion;
	public GameObject powerUpPrefab;
	public GameObject goldEffect;
	private Vector3 effectPos;

	public float iconLifeSeconds;
	
	// Use this for initialization
	private void Start () {
		effectPos = center.position;
		foreach (Transform gChild in transform) {
			Destroy(gChild.gameObject);
		}
		GameObject effect = (GameObject) Instantiate(explosion, effectPos, Quaternion.identity);
		// Each effect lives for its particle duration plus start lifetime, for example 1 + 2 = 3
		// seconds, so the last particles can finish.
		Destroy(effect, effect.particleSystem.duration + effect.particleSystem.startLifetime);
		GameObject gEffect = (GameObject) Instantiate(goldEffect, effectPos, goldEffect.transform.localRotation);
		Destroy(gEffect, gEffect.particleSystem.duration + gEffect.particleSystem.startLifetime);
		
		Destroy(this.gameObject);
	}
}
