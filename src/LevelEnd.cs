/*
 * On a successful level end, tells the CameraMove on the main camera, cached in Start, to begin
 * moving.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour {

    private Camera cam;

    // Use this for initialization
    public void Start () {
        cam = Camera.main;
    }
	

	public void SuccessEndLevel() {
        cam.GetComponent<CameraMove>().setMoving();
    }
}
