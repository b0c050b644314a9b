/*
 * Turns touch input into camera moves around the world origin. One moving finger orbits the
 * camera, vertical drag about world right and horizontal drag about world up, one degree per
 * pixel, and LookAt keeps it aimed at the origin. Two fingers zoom along the camera's forward axis
 * by the change in their spacing.
 */
using UnityEngine;

public class TextureCameraRotate : MonoBehaviour {


    public Camera cam;
    private float startdif;
    private float dist1, dist2;
	// Use this for initialization
	void Start () { 
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {

                cam.transform.RotateAround(Vector3.zero, Vector3.right, -Input.GetTouch(0).deltaPosition.y);
                cam.transform.RotateAround(Vector3.zero, Vector3.up, Input.GetTouch(0).deltaPosition.x);
                cam.transform.LookAt(Vector3.zero);
            }
        }
        if (Input.touchCount == 2)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
            {
                // A new finger resets the base spacing, so the zoom doesn't jump when the pinch
                // starts.
                startdif = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }
        }

        if (Input.touchCount == 2)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                float dif = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                // With the divide by 20 below, fingers spreading 100 pixels apart move the camera
                // 0.5 units forward, and pinching moves it back.
                float zoom = (-startdif + dif) / 10;
                startdif = dif;
                cam.transform.Translate(0, 0, zoom/20);

            }
        }
    } 
}
