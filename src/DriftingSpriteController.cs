/*
 * Moves its object each frame along orientation scaled by speed; a zero or negative speed leaves
 * it still.
 */
using UnityEngine;

public class DriftingSpriteController : MonoBehaviour {

    public Vector3 from;

    public Vector3 orientation;

    public float speed;

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (speed > 0)
        {
            // Orientation is not normalized, so (2,0,0) with speed 3 moves 6 units per second.
            this.transform.localPosition += orientation * speed * Time.deltaTime;
        }
	}

    [ContextMenu("Set 'From' to current value")]
    public virtual void SetStartToCurrentValue()
    {
        this.from = this.transform.localPosition;
    }
}
