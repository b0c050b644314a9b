using UnityEngine;

//plays spcial ball sound effect that is constent with the gaame
public class ballSounds : MonoBehaviour {
    public AudioClip hitBarrel;
    public AudioClip hitMetal;
    public AudioClip hitwood;
    public AudioClip hitbouncy;
    public AudioClip launch;
	// Use this for initialization
	void Start () {

        // The launch clip plays when the ball is created.
        GetComponent<AudioSource>().clip = launch;
        this.gameObject.GetComponent<AudioSource>().Play();
	}
	
	void OnCollisionEnter (Collision collision)
    {
        // Only a hit against another ball plays a sound; other hits are silent.
        if (collision.gameObject.tag == "Ball")
        {
            GetComponent<AudioSource>().clip = hitMetal;
            this.gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
