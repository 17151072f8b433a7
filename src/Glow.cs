/*
 * Ping-pongs a shader value between minPulse and maxPulse each physics step, moving pulseRate
 * units per second and reversing at either bound. It writes the result to the material's _Pulse
 * property.
 */
using UnityEngine;

public class Glow : MonoBehaviour {
	public float pulseRate = 1.0f;
	public float maxPulse = 1.0f;
	public float minPulse;
	
	bool pulseForward;
	float pulse;
	
	// Use this for initialization
	void Start () {
		pulse = 0.0f;
		pulseForward = true;
	}
	
	// FixedUpdate is called once per physics step
	void FixedUpdate () {
	
		if (pulseForward)
		{
			pulse += pulseRate * Time.deltaTime;
		}
		else
		{
			pulse -= pulseRate * Time.deltaTime;	
		}
		
		if (pulse > maxPulse)
		{
			pulseForward = false;
			pulse = maxPulse;
				
		}
		else if (pulse < minPulse)
		{
			pulseForward = true;
			pulse = minPulse;	
		}

		renderer.material.SetFloat("_Pulse", pulse);		
	}
}
