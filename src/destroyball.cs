using UnityEngine;


//destroy the balls after time
public class destroyball : MonoBehaviour {

    /// <summary>
    /// Called by name, as through Invoke or SendMessage, since nothing here calls it.
    /// </summary>
    void DestroyYourSelf()
    {
        Destroy(this.gameObject);
    }

}
