/*
 * Plays a hit sound from this object's AudioSource on collision: hitMetal for objects tagged Ball,
 * hitBarrel for the three barrel tags, and nothing for any other tag.
 */
using UnityEngine;

//sound for the ground
public class GroundHit : MonoBehaviour {
    public AudioClip hitBarrel;
    public AudioClip hitMetal;


    // Use this for initialization
    void Start () {
	
	}
	
	void OnCollisionEnter (Collision collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            // Play restarts the source, so a sound that is already playing is cut off by the new
            // one.
            GetComponent<AudioSource>().clip = hitMetal;
            this.gameObject.GetComponent<AudioSource>().Play();
        }
        else if (collision.gameObject.tag == "GreenBarrel" || collision.gameObject.tag == "RedBarrel"|| collision.gameObject.tag == "GrayBarrel")
        {
			
            GetComponent<AudioSource>().clip = hitBarrel;
            this.gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
