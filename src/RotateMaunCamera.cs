/*
 * Sways the main camera back and forth around the world origin, one step per physics tick, and
 * only while Time.timeScale is exactly 1, so pausing stops it. Each step turns the camera (speed +
 * range) / 100 degrees about axis, and the swing reverses each time range counts down to zero.
 */
using UnityEngine;

public class RotateMaunCamera : MonoBehaviour {
    public int speed;
    public Vector3 axis;
    public int maxleft, maxright;
    private bool flip = false, reduce = true;
    private float range;
    private Vector3 camerapos;
    private Quaternion camerarot;
    private Camera cam;
	// Use this for initialization
	void Start () {

        cam = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        // The sway starts at half the span, where it turns. The division is integer:
        // maxleft 10 and maxright 5 give 2.
        range = (maxleft - maxright)/2;
	}
	
	void FixedUpdate () {
        if (Time.timeScale == 1 && range<=maxleft-maxright)
        {
            if (flip == false)
            {
                // After the first swing, range rises from 0 to half the span and then falls back
                // to 0, so each swing starts slowly, speeds up, then slows before turning.
                if (range == (maxleft - maxright) / 2)
                    reduce = true;
                range = reduce ? range - 1 : range + 1;
                // speed is an int but range is a float, so the division keeps the fraction.
                cam.transform.RotateAround(Vector3.zero, axis, (speed+range) / 100);
                if (range == 0)
                {
                    flip = true;
                    reduce = false;

                }


            }
            else
            {
                if (range == (maxleft - maxright) / 2)
                    reduce = true;
                range = reduce ? range - 1 : range + 1;
                // Turning about -axis mirrors the first branch, carrying the camera back the other
                // way.
                cam.transform.RotateAround(Vector3.zero, -axis, (speed+range) / 100);
                if (range == 0)
                {
                    flip = false;
                    reduce = false;

                }

            
             
            }
      
        }
	
	}
}
