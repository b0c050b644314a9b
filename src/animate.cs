using UnityEngine;

public class animate : MonoBehaviour {

	// Use this for initialization
	void Start () {

        // The Animation component plays its default clip once the object starts.
        this.gameObject.GetComponent<Animation>().Play();
	}
	
	// Update is called once per frame
	void Update ()
    {
     
	}
}
