using UnityEngine;

//throws a ball from the main camera towards the tapped point
public class ThrowBall : MonoBehaviour {

    public float force = 30;
    public float ballLifeTime = 6;
    bool ballsOut;//can balls be thrown

    //sent by the level canvas, true when a level is set up and false when the last ball is gone
    void BallsOut(bool canThrow)
    {
        ballsOut = canThrow;
    }

	// Update is called once per frame
	void Update () {
        if (ballsOut && Time.timeScale == 1 && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Vector2 tap = Input.GetTouch(0).position;
            Vector3 target = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(tap.x, tap.y, 10));
            GameObject ball = (GameObject)Instantiate(ButtonListner.gamecontrol.balls);
            ball.transform.position = transform.position;
            ball.GetComponent<Rigidbody>().velocity = (target - transform.position).normalized * force;
            GameObject.FindGameObjectWithTag("LevelMenu").SendMessage("BallThrow");
            ball.GetComponent<destroyball>().Invoke("DestroyYourSelf", ballLifeTime);
        }
	}
}
