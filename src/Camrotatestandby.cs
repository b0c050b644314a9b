/*
 * Orbits the camera around the world origin while the game is slowed, then returns it to the pose
 * it had when enabled.
 */
using UnityEngine;

public class Camrotatestandby : MonoBehaviour {

    Vector3 campos;
    Quaternion camrot;

    void OnEnable()
    {
        campos = transform.position;
        camrot = transform.rotation;
    }

	// Update is called once per frame
	void Update () 
    {
        if (Time.timeScale != 1)
            transform.RotateAround(Vector3.zero, Vector3.up, 0.1f);
        if(Time.timeScale == 1)
        {
            transform.position = campos;
            transform.rotation = camrot;
            // Disabling runs OnDisable, which restores the same pose again.
            gameObject.GetComponent<Camrotatestandby>().enabled = false;
        }
    }
    void OnDisable()
    {
        transform.position = campos;
        transform.rotation = camrot;
    }
}
