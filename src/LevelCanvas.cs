using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using GoogleMobileAds.Api;


//shows the key information to the player and show level prefab
public class LevelCanvas : MonoBehaviour {
	Vector2 levelcpos;//orignal position of the level canvas
	public bool show = false;//is the panel shown in the main canvas
    public Camera maincamera, particlesCamera;
    public RectTransform HideShowB; //button that is always shown pause,go,next
    public Color oldStarColor;

    //old color changing images no used 
    public Color[] BSGcolors;
    public Color Starcolor;
    public Image backpannel, bottombar,
                 MainObjectiveStatus, ExtraObjStatus1, ExtraObjStatus2;

    public Text countDowntext, greenbarreltext, RedBarrelMainText, RedBarrelSecText, BallMainText, BallSecText, LevelNum, objectivetext;//texts
    public Sprite wrongImage,rightImage,gosprite,resumesprite,retrysprite,nextlvlprite,greenled,grayled=null;            
    public Button hideNextB, nextLevelB, previousLevelB, retryB, menuB, goprob;//buttons that acts differently    
    public AudioClip showSound,lostSound,winSound,nextLevelSound;//different sounds
    public GameObject gameOverPrefab;//the prefab that contains the ending screen of all the levels
    public Image[] stars, notices;
    public Image ingamebottombar;
    public GameObject[] particles;
    public Material[] sbs;//the background image that is placed in front of the camera
    private BannerView bannerView;//banner add
    private InterstitialAd interstitial;//full screen add
    RectTransform rect;//current level canvas position
    Coroutine slide;//the running MoveObject, stopped before the next one starts

    Vector3 camerapos;//orignal camera position can be changed
    Quaternion camerarot;//orignal camera rotation with quaternions can be changed

    int levelint,//the current level int
        maxRedBarrelObj = 0,//saves the done with what we except to be
        GreenBarrelTotal = 0,
        ballTotal = 0,
        redBarrelmaxExtra = 0,
        ballMaxExtra = 0,
        adrate=0;

	// Use this for initialization
	void Start () {
        // Both handlers are subscribed before Initialize so the store-initialized event raised by
        // it is not missed.
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;//an event that tugger when soomla store done inti
        StoreEvents.OnMarketPurchase += onMarketPurchase;//an event that tugger when soomla store is called to buy somthing and finished the buing proccass


        // Initialization must come before any VirtualGoodsStorage balance check in the handlers
        // below.
        SoomlaStore.Initialize (new soomlamy()); //init the soomla static class

        rect = transform as RectTransform;//convert this trans from a transform to a rect trans
        levelcpos = rect.anchoredPosition;


        // hideNextB is always taken from HideShowB here, so the value set in the inspector is
        // replaced.
        hideNextB = HideShowB.gameObject.GetComponent("Button") as Button;

        // Reset needs camerapos and camerarot, which OnEnable sets before Start runs.
        Reset();//in here to un dim the stars of done with what we pexpected
    }

    //what to do if the buying proccess have done
        public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra){
            // A balance of exactly one marks the pro upgrade; bannerView is hidden afterwards
            // whatever the balance is.
            if (VirtualGoodsStorage.GetBalance (soomlamy.Pro_LTVG) == 1) {
                ButtonListner.gamecontrol.pro = true;
            }
            bannerView.Hide ();
        }



    //what to do if the soomla store is init if it was the first time the player is playing the game
       public void onSoomlaStoreInitialized(){
        // One pro item is taken away on every store initialization, before the balance checks
        // below read it.
        StoreInventory.TakeItem(soomlamy.Pro_LTVG.ItemId, 1);  
        if (PlayerPrefs.GetInt("HasPlayed") == 0)
        {
            ButtonListner.gamecontrol.tutorialB();
            PlayerPrefs.SetInt("HasPlayed",1);
        }
        if (VirtualGoodsStorage.GetBalance (soomlamy.Pro_LTVG) == 1) {
            ButtonListner.gamecontrol.pro = true;
        }
            // Ads are only created when the balance is zero, so later code that touches bannerView
            // or interstitial depends on pro being false.
            if (VirtualGoodsStorage.GetBalance (soomlamy.Pro_LTVG) == 0) {
                bannerView = new BannerView ("YOUR_BANNER_AD_UNIT_ID", AdSize.Banner, AdPosition.BottomLeft);
                AdRequest request = new AdRequest.Builder ().Build ();
                bannerView.LoadAd (request);
                interstitial = new InterstitialAd ("YOUR_INTERSTITIAL_AD_UNIT_ID");
                AdRequest request2 = new AdRequest.Builder ().Build ();
                // The banner is loaded hidden and only shown when the pause panel closes.
                bannerView.Hide ();
                interstitial.LoadAd (request2);
            }
    }

	public void Gopro(){
		try{
			SoomlaStore.BuyMarketItem(soomlamy.Pro_LTVG.ItemId, "Thank you for your purchace... you own a pro version now");
		}
		catch(UnityException e){
			print(e);
		}
	}
    //showes shows off the views choosen friom the button that is pressed
    private void ShowHidePause(bool Show)
    {
        show = Show;
        if (!Show)
        {
			// MoveObject is started by reference, so it is stopped by its handle, not by name.
			if (slide != null) StopCoroutine(slide); 
            
            bottombar.gameObject.SetActive(false);
            ingamebottombar.gameObject.SetActive(true);
			backpannel.gameObject.SetActive(false);
            if (!ButtonListner.gamecontrol.pro)
            {
                bannerView.Show();
            }         
			slide = StartCoroutine (MoveObject (levelcpos, 1)); 
            
        }
        else
        {
			if (slide != null) StopCoroutine(slide); 
            // Standby rotation runs only while the panel is shown; SetObj turns it off again.
            maincamera.GetComponent<Camrotatestandby>().enabled = true;

            bottombar.gameObject.SetActive(true);
            ingamebottombar.gameObject.SetActive(false);
			backpannel.gameObject.SetActive(true);
            if (!ButtonListner.gamecontrol.pro)
            {
                bannerView.Hide();
            }
            

			slide = StartCoroutine (MoveObject (Vector2.zero, 1)); 
            
        }

    }
    //a corotione that moves the object to a a certein position
    IEnumerator MoveObject(Vector2 endPos, float time)
    {
        
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1.0)
        {
            // Unscaled time keeps the slide moving while timeScale is near zero during pause.
            i += Time.unscaledDeltaTime * rate;
            // Lerp starts from the current position with a growing i, so the motion eases out and
            // reaches endPos exactly once i hits 1.
            rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, endPos, i);
            yield return null;
        }
    }

    void OnEnable()
    {
        // The camera home position is fixed here; only the rotation is read from the scene.
        camerapos = new Vector3(0, 3.33f, -15.7f);
        camerarot = maincamera.transform.rotation;
    }
    //pup and finish level buttuon
    public void hide()
    {
        Text hideShowtxt = HideShowB.transform.GetChild(0).GetComponent("Text") as Text;
        // The button text decides the action: "Finish" ends the game, "Start" always unpauses, and
        // otherwise it toggles pause.
        if (hideShowtxt.text == "Finish")
        {
            ButtonListner.gamecontrol.PauseGame();

            return;
        }


        if (Time.timeScale == 1 && hideShowtxt.text != "Start")
        {


            // A tiny non-zero timeScale is used instead of zero, and the pause check compares
            // against exactly 1.
            Time.timeScale = 0.00001f;
            ShowHidePause(true);
            GetComponent<AudioSource>().clip = showSound;
            GetComponent<AudioSource>().Play();

            hideShowtxt.text = "Resume";
            hideNextB.image.sprite = resumesprite;
            
        }
        else
        {

            Time.timeScale = 1;
            ShowHidePause(false);
            hideShowtxt.text = "Pause";
            GetComponent<AudioSource>().clip = showSound;
            GetComponent<AudioSource>().Play();

        }
    }
    //the function that the level calls to put out the information correctlly
    private void SetObj(int[] levelParameter)//MAI,Gre,Ball,Red2,Gre2,int
    {
        adrate++;
        // An interstitial shows on every third level set up or finished, since StarsSpred also
        // counts adrate. A new one is requested right after showing.
        if (!ButtonListner.gamecontrol.pro && interstitial.IsLoaded() && adrate > 2) {
            interstitial.Show ();
            AdRequest request = new AdRequest.Builder ().Build ();
            interstitial.LoadAd (request);
            adrate = 0;
        }
        maincamera.GetComponent<Camrotatestandby>().enabled = false;
        Reset();
        objectivetext.text = "MAIN OBJECTIVES";

        maincamera.GetComponent<Skybox>().material = sbs[Random.Range(0, sbs.Length)];

        Text hideShowtxt = HideShowB.transform.GetChild(0).GetComponent("Text") as Text;
        hideShowtxt.text = "Start";
        hideNextB.image.sprite = gosprite;

       

        Camera.main.SendMessage("BallsOut", true);

        // The order is main red limit, green count, balls, extra red limit, extra ball limit,
        // level id.
        maxRedBarrelObj = levelParameter[0];//main objective button
        GreenBarrelTotal = levelParameter[1];
        ballTotal = levelParameter[2];
        redBarrelmaxExtra = levelParameter[3];//extra objective1 button
        ballMaxExtra = levelParameter[4];//extra objective2 button
        levelint = levelParameter[5];
        greenbarreltext.text = "" + levelParameter[1];
        RedBarrelMainText.text = "" + maxRedBarrelObj;
        BallMainText.text = "" + ballTotal;
        RedBarrelSecText.text = "" + redBarrelmaxExtra;
        BallSecText.text = "" + ballMaxExtra;
        LevelNum.text = "Level " + (ButtonListner.currentLevel + 1);
		if (LevelNum.text == "Level 15") {
			ButtonListner.gamecontrol.msgbox (4);}
        // Next is only enabled when saved progress is past the current level.
        nextLevelB.interactable = ButtonListner.gamecontrol.gamedata.lastlevel <= ButtonListner.currentLevel ? false : true;
        previousLevelB.interactable = (LevelNum.text == "Level 1") ? false : true;
        retryB.interactable = true;
        hideNextB.interactable = true;
        menuB.interactable = true;
        maincamera.SendMessage("BallsOut", true);
        Time.timeScale = 0.000001f;
        ShowHidePause(true);
    }
    //called when we are a win or lost
    private void BarrelDestroyed(bool green)
    {
        if (green)//is registered green barrel completed
        {
            GreenBarrelTotal--;
            greenbarreltext.text = "" + GreenBarrelTotal;
        }
        else//not green barrel
        {
            // Each red barrel lowers both the main and the extra red limit at once.
            RedBarrelMainText.text = "" + (maxRedBarrelObj -= 1);
            RedBarrelSecText.text = "" + (redBarrelmaxExtra -= 1);
        }

        // Going below zero fails the level even while a win countdown is pending, so the pending
        // Win is cancelled.
        if (maxRedBarrelObj < 0)//checke whuch objectives have met and which where not
        {
            Lost();
            if (IsInvoking("Win"))
            {
                CancelInvoke("Win");
            }
            return;
        }
        else if (redBarrelmaxExtra < 0)
        {
			ExtraObjStatus2.gameObject .SetActive(true);
            ExtraObjStatus2.sprite = wrongImage;

        }

        // The win waits 3 s so late red hits can still fail it; IsInvoking stops a second
        // schedule.
        if (GreenBarrelTotal == 0 && !IsInvoking("Win"))
        {
            Invoke("Win", 3);
            countDowntext.gameObject.SetActive(true);
            countDowntext.SendMessage("win", SendMessageOptions.DontRequireReceiver);
        }
    }
    //called when we use when we use one of our balls
    private void BallThrow()
    {
        // Throws are not counted while the panel is shown.
        if (!show)
        {
            ballTotal--;
            ballMaxExtra--;
            BallMainText.text = "" + ballTotal;
            BallSecText.text = "" + ballMaxExtra;
            // With no balls left the player gets 8 s before ballsTimedOut fails the level, unless
            // a win is already pending.
            if (ballTotal == 0)
            {
                 maincamera.SendMessage("BallsOut", false);
                countDowntext.gameObject.SetActive(true);
                countDowntext.SendMessage("balls", SendMessageOptions.DontRequireReceiver);
                Invoke("ballsTimedOut", 8);

            }
            if (ballMaxExtra < 0)
            {
                ExtraObjStatus1.gameObject.SetActive(true);
                ExtraObjStatus1.sprite = wrongImage;
            }
        }
        
    }
    //what to do if the level is lost
    private void Lost()
    {
        hideNextB.image.sprite = retrysprite;
        // levelint is compared after subtracting one, unlike the currentLevel check in SetObj.
        if (ButtonListner.gamecontrol.gamedata.lastlevel <= levelint - 1)
        {
            nextLevelB.interactable = false;
        }


        // The live level object is found by tag and destroyed, so a tagged object must exist here.
        GameObject level = GameObject.FindWithTag("Levels");
        Destroy(level.gameObject);

        Text hideShowtxt = HideShowB.transform.GetChild(0).GetComponent("Text") as Text;
        Time.timeScale = 0.00001f;
        ShowHidePause(true);
        hideShowtxt.text = "Retry";
        objectivetext.text = "LEVEL FAILED";
        countDowntext.gameObject.SetActive(false);
		MainObjectiveStatus.gameObject.SetActive(true);
		ExtraObjStatus1.gameObject.SetActive(true);
		ExtraObjStatus2.gameObject.SetActive(true);
        MainObjectiveStatus.sprite = wrongImage;
        ExtraObjStatus1.sprite = wrongImage;
        ExtraObjStatus2.sprite = wrongImage;
        GetComponent<AudioSource>().clip = lostSound;
        GetComponent<AudioSource>().Play();
    }


    public void changeshow(bool tof)
    {
        ShowHidePause(tof);
    }
    //what to do if evething is done as we exepected
    private void Win()
    {

        // Checked again because a red barrel may fall during the 3 s delay.
        if (maxRedBarrelObj < 0)
        {
            Lost();
            return;
        }
        countDowntext.gameObject.SetActive(false);
        GetComponent<AudioSource>().clip = winSound;
        GetComponent<AudioSource>().Play();
        ShowHidePause(true);
        // One star for the main objective plus one for each extra objective kept, so between 1 and
        // 3.
        int count = 1;

        objectivetext.text = "LEVEL CLEARED";
        hideNextB.image.sprite = nextlvlprite;
        hideNextB.GetComponentInChildren<Text>().text = "Next";

		// Buttons stay off until StarsSpred finishes the star animation.
		hideNextB.interactable = false;
        nextLevelB.interactable = false;
        previousLevelB.interactable = false;
        retryB.interactable = false;
        menuB.interactable = false;

        GameObject level = GameObject.FindWithTag("Levels");
        Destroy(level.gameObject);

		MainObjectiveStatus.gameObject.SetActive(true);
        MainObjectiveStatus.sprite = rightImage;
        if (ballMaxExtra >= 0)
        {
			ExtraObjStatus1.gameObject.SetActive(true);
            ExtraObjStatus1.sprite = rightImage;
            count++;
        }
        if (redBarrelmaxExtra >= 0)
        {
			ExtraObjStatus2.gameObject.SetActive(true);
            ExtraObjStatus2.sprite = rightImage;
            count++;
        }
        ButtonListner.gamecontrol.levelwin(count);
        ButtonListner.gamecontrol.Save();
        StartCoroutine("StarsSpred", count);
    }
	//if all the balls are gone and the win countdown was not started the level is lost
	private void ballsTimedOut(){
		if (!IsInvoking ("Win")) {
			Lost();
		}
	}

	//spreds the stars accuting to the main barrels and extra objects the player has complited
    private IEnumerator StarsSpred(int starnum)
    {
        adrate++;
		// This stops the balls-out timer when the last ball and the win overlap.
		CancelInvoke ("ballsTimedOut");
        yield return new WaitForSeconds(1);
        for (int i = 0; i < starnum; i++)
        {
            yield return new WaitForSeconds(1);

            stars[i].sprite = greenled;
			ParticleSystem p = particles[i].GetComponent("ParticleSystem") as ParticleSystem;
			particles[i].SetActive(true);
			p.startColor = Color.green;
			notices[i].gameObject.SetActive(true);
        }
        if (!ButtonListner.gamecontrol.pro && interstitial.IsLoaded() && adrate > 2)
        {
            interstitial.Show();
            AdRequest request = new AdRequest.Builder ().Build ();
            interstitial.LoadAd (request);
            adrate = 0;
        }
		// Level 66 is treated as the last level and ends on the game-over prefab.
		if (LevelNum.text != "Level 66") {
			nextLevelB.interactable = true;
		}

		if (LevelNum.text != "Level 1") {
			previousLevelB.interactable = true;
		}
        retryB.interactable = true;
        hideNextB.interactable = true;
        menuB.interactable = true;

		if (LevelNum.text == "Level 66") {
			previousLevelB.interactable = false;
			retryB.interactable = false;
			menuB.interactable = false;
			hideNextB.interactable = false;
			
			yield return new WaitForSeconds (2);
			maincamera.GetComponent<Camrotatestandby>().enabled = false;
			ButtonListner.gamecontrol.previewedlevel = Instantiate (gameOverPrefab) as GameObject;
			Text hideShowtxt = HideShowB.transform.GetChild(0).GetComponent("Text") as Text;
			hideShowtxt.text = "Finish";
			ShowHidePause (false);
			hideNextB.interactable = true;
			// A large ball count keeps the final screen from running out of balls.
			ballTotal=50000;
			maincamera.GetComponent<RectTransform> ().localPosition = camerapos;
			maincamera.transform.rotation = camerarot;


		}

    }
	//relseses all the information that we get from the players past play
    private void Reset()
    {
       
        
            StopCoroutine("StarsSpred");
            // This cancels every pending Invoke on this component, including Win and
            // ballsTimedOut.
            CancelInvoke();
		    // stars, notices and particles each need at least three entries.
		    for (int i = 0; i < 3; i++)
		    {
			stars[i].sprite = grayled;
			notices[i].gameObject.SetActive(false);
			particles[i].SetActive(false);
		    }

		   maincamera.GetComponent<RectTransform>().localPosition = camerapos;
		   maincamera.transform.rotation = camerarot;
		   countDowntext.gameObject.SetActive(false);
		   MainObjectiveStatus.gameObject.SetActive(false);
		   ExtraObjStatus1.gameObject.SetActive(false);
		   ExtraObjStatus2.gameObject.SetActive(false);
        
    }

}
