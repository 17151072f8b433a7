/*
 * Collects the materials of all Menu_Fadeable-tagged objects when enabled, and pushes alpha into
 * their _Alpha property whenever it changes.
 */
using UnityEngine;

public class View : MonoBehaviour {
	
	[Range(0, 1)]
	public float alpha = 1f;
	public Material[] fadeList;
	
	private float lastAlphaUpdate = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// lastAlphaUpdate starts at 0, so a non-zero alpha is applied on the first frame, while an
		// alpha of 0 is not pushed until it changes.
		if(alpha != lastAlphaUpdate) {
			foreach(Material fadeable in fadeList) {
				fadeable.SetFloat("_Alpha", alpha);
			}
			lastAlphaUpdate = alpha;
		}
	}
	
	void OnEnable() {
		GameObject[] fadeableObjects = GameObject.FindGameObjectsWithTag("Menu_Fadeable");
		fadeList = new Material[fadeableObjects.Length];
		for(int i = 0;  i < fadeableObjects.Length; i ++) {
			fadeList[i] = fadeableObjects[i].renderer.material;
		}
	}
}
