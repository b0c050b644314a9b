using UnityEngine;


//destroy the balls after time
public class destroyball : MonoBehaviour {

    /// <summary>
    /// Invoked by name by ThrowBall, some seconds after the ball is thrown.
    /// </summary>
    void DestroyYourSelf()
    {
        Destroy(this.gameObject);
    }

}
