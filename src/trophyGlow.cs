/*
 * Spins the object about Z at rotSpeed degrees per second. When useScale is set, it also pulses
 * the X and Y scale between about 0.8 and 1 at scaleSpeed units per second.
 */
using UnityEngine;

public class trophyGlow : MonoBehaviour {
	private bool isGrowing;
	public float rotSpeed = 1f; 
	public float scaleSpeed = 1f;
    public bool useScale = true;
	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		transform.eulerAngles = new Vector3(0,0,transform.eulerAngles.z + Time.deltaTime * rotSpeed);
        if (!useScale)
            return;
		// isGrowing starts false, so the pulse begins by shrinking. The direction flips after the
		// step that crosses 1 or 0.8, so the scale can pass either bound by one frame's step.
		if (isGrowing) {
			float scaleBigger =  Time.deltaTime*scaleSpeed;
			transform.localScale = new Vector3(transform.localScale.x + scaleBigger,transform.localScale.y + scaleBigger,1f);
			if (transform.localScale.x >= 1) {
				isGrowing = false;
			}
		}else{
			float scaleSmaller =  Time.deltaTime*scaleSpeed;
			transform.localScale = new Vector3(transform.localScale.x - scaleSmaller,transform.localScale.y - scaleSmaller,1f);
			if (transform.localScale.x <= 0.8f) {
				isGrowing = true;
			}
		}
	}
}
