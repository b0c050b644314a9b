using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//changes the count down text on the main canvas of the level
public class countDownText : MonoBehaviour {
    Text countText;
    bool iswin;
    public Text tt;
	// Use this for initialization
	void OnEnable () {
        countText = 
            this.gameObject.GetComponent("Text") as Text;

	}
	
	// Update is called once per frame
	void Update () {
      
	}
    IEnumerator countDown(int num)
    {
        int j = num;
        // The count shows num down to 1, changing each second, then stays on 1.
        for (int i = 0; i < num;i++ )
        {
            countText.text = "" + j;
            yield return new WaitForSeconds(1);
            j--;
        }
    }
    void balls()
    {
        // Once the win countdown has started, the balls countdown cannot replace it.
        if (!iswin)
        {
            StartCoroutine("countDown",8);
            tt.text = "Out of Balls Count Down";
            tt.color = Color.red;
        }
            
    }
    void win()
    {
        iswin = true;
        StopCoroutine("countDown");
        StartCoroutine("countDown", 3);
        tt.text = "Win Count Down";
        tt.color = Color.green;
    }
    void OnDisable()
    {
        // Disabling the text clears the win flag for the next level.
        iswin = false;
    }
}
