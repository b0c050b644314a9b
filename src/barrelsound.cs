using UnityEngine;
//plays diff sounds for diff audio color
public class barrelsound : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}
	


    void OnCollisionEnter(Collision collision)
    {
        
        // A new hit is ignored while a sound is still playing.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            // Volume grows with impact speed and reaches full at 40; pitch is random for variety.
            GetComponent<AudioSource>().volume = collision.relativeVelocity.magnitude /40;
            GetComponent<AudioSource>().pitch = Random.Range(.5f, 2f);
            this.gameObject.GetComponent<AudioSource>().Play(); 
        }
        
    }
}
