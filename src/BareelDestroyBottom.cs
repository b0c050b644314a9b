/*
 * Acts as a kill zone: at start it passes this level's six configured counts to the object tagged
 * LevelMenu, then reports each barrel that falls in and destroys whatever enters.
 */
using UnityEngine;

public class BareelDestroyBottom : MonoBehaviour {

    public int maxRedBarrelObj;
    public int GreenBarrelTotal;
    public int ballTotal;
    public int redBarrelmaxExtra;
    public int ballMaxExtra;
    public int levelnum;
    GameObject inGameMenu;

    void Start()
    {
        inGameMenu = GameObject.FindGameObjectWithTag("LevelMenu");
        // The receiver reads these values by position, so the array order must stay as listed.
        inGameMenu.SendMessage("SetObj", new int[] { maxRedBarrelObj, GreenBarrelTotal, ballTotal, redBarrelmaxExtra, ballMaxExtra, levelnum }, SendMessageOptions.DontRequireReceiver);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "GreenBarrel")
        {
            inGameMenu.SendMessage("BarrelDestroyed", true, SendMessageOptions.DontRequireReceiver);
        }
        else if(other.tag == "RedBarrel")
        {
            inGameMenu.SendMessage("BarrelDestroyed", false, SendMessageOptions.DontRequireReceiver);
        }
        Destroy(other.gameObject);
    }
}
