/*
 * Moves the object in a straight line toward endPos at speed units per second, stops for good once
 * it is within reachBuffer, and reports that through isComplete.
 */
using UnityEngine;

public class BannerSprite : MonoBehaviour {

    private bool reachedDest = false;
    public Vector3 endPos = Vector3.right;
    public float speed = 1.0F;
    public float reachBuffer = 1.0f;

    private Vector3 direction;

    // Use this for initialization
    void Start () {
        // Fixed once from the starting position, so moving endPos later does not steer the object.
        direction = (endPos - transform.position).normalized;
	}
	
	void FixedUpdate () {
        if (!reachedDest)
        {
            // In FixedUpdate, Time.deltaTime is the fixed step; speed 1 with a 0.02 s step moves
            // 0.02 units per tick.
            if (Vector3.Distance(transform.position, endPos) > reachBuffer)
            {
                // keep moving
                var np = transform.position + direction*(speed*Time.deltaTime);
                transform.position = np;
            }
            else
            {
                reachedDest = true;
            }
        }
	}

    public bool isComplete()
    {
        return reachedDest;
    }
}
