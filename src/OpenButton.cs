using UnityEngine;
using System.Collections;

//constrols the buttons to open locked gates
public class OpenButton : MonoBehaviour {
    public float OpenTime;
    public GameObject container;

    private Light l;

    // Use this for initialization
    void Start()
    {
		print ("SS");
        // This local hides the field l, so the field is never assigned.
        Light l = this.gameObject.GetComponentInChildren<Light>();
        this.gameObject.GetComponent<Renderer>().material.color = Color.red;
        l.color = Color.red;

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            // Every ball hit stops the running coroutine and starts a new one, so overlapping hits
            // restart the open timing.
            StopCoroutine("OpenCloseDoors");
            StartCoroutine("OpenCloseDoors");
        }
    }


    IEnumerator OpenCloseDoors()
    {
        Light l = this.gameObject.GetComponentInChildren<Light>();
        this.gameObject.GetComponent<Renderer>().material.color = Color.green;
        l.color = Color.green;
        // The container needs at least two HingeJoints. JointSpring is a struct, so it has to be
        // written back.
        JointSpring h1 = container.GetComponents<HingeJoint>()[0].spring;
        JointSpring h2 = container.GetComponents<HingeJoint>()[1].spring;

         h1.targetPosition= -180;
         h2.targetPosition= -180;

        container.GetComponents<HingeJoint>()[0].spring = h1;
        container.GetComponents<HingeJoint>()[1].spring = h2;
       
        yield return new WaitForSeconds(OpenTime);

        // After OpenTime both hinges go back to 0 and the button turns red again.
        h1.targetPosition = h2.targetPosition = 0;
       
        container.GetComponents<HingeJoint>()[0].spring = h1;
        container.GetComponents<HingeJoint>()[1].spring = h2;
        this.gameObject.GetComponent<Renderer>().material.color = Color.red;
        l.color = Color.red;
        
    }

      
}
