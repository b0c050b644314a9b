/*
 * Drives the main menu, level select, message boxes and settings, and owns the saved progress that
 * Awake loads into gamedata. The menu and pause states hold Time.timeScale at 1e-06 so play nearly
 * stops, and changetimescaleto1 restores normal speed. Level changes destroy the previewed level
 * instance and instantiate a fresh prefab from levels by index, keeping currentLevel, the
 * highlighted level button and the title in step. Slide animations run as coroutines started by
 * name, so the opposite slide can stop them. Progress is read from and written to gamedata.dat in
 * the persistent data path with BinaryFormatter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class ButtonListner : MonoBehaviour {

    /// <summary>
    /// Static handle to the most recently awakened instance, set first thing in Awake.
    /// </summary>
    public static ButtonListner gamecontrol;

    public Canvas levelSelectC;
    public Canvas menuc;
    public Scrollbar levelScroll;
    public Image leftMenu;
    public Image bottomBar;
    public Canvas msgcanvas;
    public Sprite[] scoreLights;

    public GameObject levelMenu;
    public RectTransform[] levelsmenus;
    public GameObject[] levels;
    public RectTransform[] pannels;
    public GameObject levelsPannel;

    public GameObject balls;

    public GameData gamedata;

    /// <summary>
    /// Index into levels and levelButtons of the level being shown; it is static, so all instances
    /// share it.
    /// </summary>
    public static int currentLevel;

    public int score;

    private int afterMsglevel;

    /// <summary>
    /// When true, LoadNextLevel ignores the lastFreeLevelNum limit.
    /// </summary>
    public bool pro;

    public Text msgText;
    public Text msgTitle;
    public Text msgPositive;
    public Text msgNegative;

    public Text retryBText;
    public Text levelTitle;

    /// <summary>
    /// Index of the level-select panel on screen; each panel holds six levels (see
    /// ShowHidePannels).
    /// </summary>
    private int levelpanelnum;

    public Camera inspectCam;
    public GameObject previewedlevel;

    public Image star;
    public Button[] levelButtons;
    private Button currentLevelButton;
    public Button nextPannelB;
    public Button previousPannelB;

    public Color[] BSGcolors;
    /// <summary>
    /// bcolor marks the current level button and bOldcolor restores the one it replaces.
    /// </summary>
    public ColorBlock bcolor;
    public ColorBlock bOldcolor;

    public GameObject tutorialc;

    public AudioClip press;

    public Sprite musicOffSprite;
    public Sprite musicOnSprite;
    public Sprite qulityLowSprite;
    public Sprite qulityHighSprite;
    public Button musicB;
    public Button qualityB;

    //update details
    public int lastLevelNum;
    public int lastFreeLevelNum;

    //settings
    public Image settingsP;
    
    /// <summary>
    /// Load has to run before anything reads gamedata. The level canvas and message canvas start
    /// hidden, and time is slowed to 1e-06 so the game waits behind the menu.
    /// </summary>
    void Awake()
    {
        gamecontrol = this;
        Load();
        levelMenu.GetComponentInParent<Canvas>().enabled = false;
        msgcanvas.enabled = false;
        Time.timeScale = 1e-06f;
        currentLevel = gamedata.lastlevel;

        if (gamedata.music)
        {
            musicB.image.sprite = musicOnSprite;
            GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled = true;
        }
        else
        {
            musicB.image.sprite = musicOffSprite;
            GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled = false;
        }

        if (gamedata.highQuality)
        {
            qualityB.image.sprite = qulityHighSprite;
            QualitySettings.SetQualityLevel(4,true);
        }
        else
        {
            qualityB.image.sprite = qulityLowSprite;
            QualitySettings.SetQualityLevel(1,true);
        }

        levelButtons[0].interactable = true;
        // Unlocks every button from 0 through the saved lastlevel, so levelButtons needs at least
        // lastlevel+1 entries; with lastlevel 3, buttons 0 to 3 become clickable.
        for (int i = 0; i <= gamedata.lastlevel; i++)
        {
            levelButtons[i].interactable = true;   
        }
        levelButtons[currentLevel].colors = bcolor;
        currentLevelButton = levelButtons[currentLevel];

        levelTitle.text = "Level " + (currentLevel + 1);
        // The instance is kept in previewedlevel so later level changes can destroy it before
        // spawning another.
        previewedlevel = (GameObject)Instantiate(levels[gamedata.lastlevel]);
    }

    /// <summary>
    /// Dispatches on the button's current label, so these strings must match the text written into
    /// retryBText exactly; an unmatched label does nothing.
    /// </summary>
    public void RetryLevel()
    {
        if (retryBText.text == "Retry")
        {
            retryb();
        }
        else if (retryBText.text == "Start")
        {
            levelMenu.GetComponent<LevelCanvas>().hide();
        }
        else if (retryBText.text == "Next")
        {
            LoadNextLevel();
            
        }
        else if (retryBText.text == "Resume")
        {
            levelMenu.GetComponent<LevelCanvas>().hide();
        }
    }

    public void retryb()
    {
        // Balls are separate objects tagged Ball, so they are cleared before the level is rebuilt
        // from its prefab.
        GameObject[] remainingballs = GameObject.FindGameObjectsWithTag("Ball");
        foreach (GameObject obj in remainingballs)
            Destroy(obj);
        Destroy(previewedlevel);
        previewedlevel = (GameObject)Instantiate(levels[currentLevel]);
        levelMenu.GetComponent<LevelCanvas>().changeshow(true);
    }

    /// <summary>
    /// Swaps to inspectCam at the main camera's exact pose and with its skybox, hides the level
    /// canvas and nearly freezes time.
    /// </summary>
    public void inspect()
    {
        Time.timeScale = 1e-06f;
        inspectCam.gameObject.SetActive(true);
        inspectCam.GetComponent<Skybox>().material = this.gameObject.GetComponent<Skybox>().material;
        inspectCam.enabled = true;
        this.gameObject.GetComponent<Camera>().enabled = false;
        levelMenu.GetComponentInParent<Canvas>().enabled = false;
        inspectCam.transform.position = this.gameObject.GetComponent<Camera>().transform.position;
        inspectCam.transform.rotation = this.gameObject.GetComponent<Camera>().transform.rotation;
    }

    public void tutorialend()
    {
        previewedlevel = (GameObject)Instantiate(levels[currentLevel]);
        levelMenu.SetActive(true);
        menuc.enabled = true;
        tutorialc.SetActive(false);
    }

    /// <summary>
    /// Reverse of tutorialend: it hides the menu and removes the preview while the tutorial is up,
    /// and tutorialend spawns the current level again.
    /// </summary>
    public void tutorialB()
    {
        menuc.enabled = false;
        Destroy(previewedlevel);
        levelMenu.SetActive(false);
        tutorialc.SetActive(true);
    }

    /// <summary>
    /// Slides the menu away, shows the level canvas and spawns a fresh copy of the current level
    /// through retryb.
    /// </summary>
    public void StartB()
    {
        StartCoroutine("menudisappear");
        levelMenu.GetComponentInParent<Canvas>().enabled = true;
        retryb();
    }

    /// <summary>
    /// Stops menuappear first so the two slides don't pull the panels toward opposite targets. Each
    /// step moves 5% of the remaining distance, so after 100 steps about 0.95^100, or 0.6%,
    /// remains; the tiny wait just resumes the loop on a later frame.
    /// </summary>
    IEnumerator menudisappear()
    {
        settingsP.gameObject.SetActive(false);
        StopCoroutine("menuappear");
        for (int i = 0; i < 100; i++)
        {
            leftMenu.rectTransform.anchoredPosition = Vector2.Lerp(leftMenu.rectTransform.anchoredPosition, new Vector2(39, -525), 0.05f);
            bottomBar.rectTransform.anchoredPosition = Vector2.Lerp(bottomBar.rectTransform.anchoredPosition, new Vector2(0, -80), 0.05f);
            yield return new WaitForSeconds(0.0000000000001f);
        }
        menuc.enabled = false;
    }

    /// <summary>
    /// Opens the game's store page through a market: URI.
    /// </summary>
    public void RateB()
    {
        Application.OpenURL("market://details?id=com.nortalor.barrelp");
    }

    /// <summary>
    /// Builds an Android ACTION_SEND intent with plain-text content and starts it from Unity's
    /// current activity through the Android Java bridge, which brings up the system share chooser.
    /// </summary>
    public void ShareB()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction",
            intentClass.GetStatic<string>("ACTION_SEND"));

        intentObject.Call<AndroidJavaObject>("putExtra",
            intentClass.GetStatic<string>("EXTRA_TEXT"),
            "https://play.google.com/store/apps/details?id=com.nortalor.barrelp");

        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
    /// <summary>
    /// Flips the saved flag and mirrors it on the button sprite and on the EventSystem's
    /// AudioSource, using the same mapping Awake applies at startup.
    /// </summary>
    public void Music()
    {
        gamedata.music = !gamedata.music;
        
        if(gamedata.music)
        {
            musicB.image.sprite = musicOnSprite;
            GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled = true;
        }
        else
        {
            musicB.image.sprite = musicOffSprite;
            GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled = false;
        }
    }

    /// <summary>
    /// Flips the saved flag, then sets the sprite and the quality level index (4 when on, 1 when
    /// off), as Awake does.
    /// </summary>
    public void Quality()
    {
        gamedata.highQuality = !gamedata.highQuality;
        
        if(gamedata.highQuality)
        {
            qualityB.image.sprite = qulityHighSprite;
            QualitySettings.SetQualityLevel(4, true);
        }
        else
        {
            qualityB.image.sprite = qulityLowSprite;
            QualitySettings.SetQualityLevel(1, true);
        }
    }

    /// <summary>
    /// Called from the level buttons: it swaps the preview, moves the highlight from the previous
    /// button to button num, and updates the title, which is one-based, so index 0 reads Level 1.
    /// </summary>
    public void LoadLevel(int num)
    {
        Destroy(previewedlevel);
        previewedlevel = (GameObject)Instantiate(levels[num]);
        currentLevel = num;
        afterMsglevel = num;

        currentLevelButton.colors = bOldcolor;
        currentLevelButton = levelButtons[num];
        currentLevelButton.colors = bcolor;
        levelTitle.text = "Level " + (currentLevel + 1);
    }

    /// <summary>
    /// Advances while below lastFreeLevelNum or in pro mode. With lastFreeLevelNum 9, index 8 moves
    /// to 9, but at 9 the Go Pro box (msgbox 1) appears instead. Reaching a level beyond
    /// gamedata.lastlevel records it as unlocked.
    /// </summary>
    public void LoadNextLevel()
    {
        if (currentLevel < lastFreeLevelNum || pro)
        {
            currentLevel++;
            Destroy(previewedlevel);
            previewedlevel = (GameObject)Instantiate(levels[currentLevel]);
            if (gamedata.lastlevel < currentLevel)
            {
                gamedata.lastlevel = currentLevel;
            }
            levelButtons[currentLevel].interactable = true;
            currentLevelButton.colors = bOldcolor;
            levelButtons[currentLevel].colors = bcolor;
            currentLevelButton = levelButtons[currentLevel];
            levelTitle.text = "Level " + (currentLevel + 1);
        }
        else
        {
                msgbox(1);
        }
    }

    /// <summary>
    /// Only a win on the furthest unlocked level can unlock another, and only while that level is
    /// below both lastLevelNum and lastFreeLevelNum and pro is off. The stored high score for the
    /// level can only rise.
    /// </summary>
    public void levelwin(int score)
    {
        if (currentLevel == gamedata.lastlevel)
        {
            if (gamedata.lastlevel != lastLevelNum && gamedata.lastlevel < lastFreeLevelNum && !pro)
            {
                gamedata.lastlevel++;
            }
            levelButtons[gamedata.lastlevel].interactable = true;
        }
        if (gamedata.levelsHighScore[currentLevel] < score)
        {
            gamedata.levelsHighScore[currentLevel] = score;
        }
    }

    /// <summary>
    /// Mirror of LoadNextLevel without limits, so callers must keep currentLevel above 0 before
    /// calling.
    /// </summary>
    public void LoadPrevLevel()
    {
        currentLevel--;
        Destroy(previewedlevel);
        previewedlevel = (GameObject)Instantiate(levels[currentLevel]);
        levelTitle.text = "Level " + (currentLevel + 1);
        currentLevelButton.colors = bOldcolor;
        levelButtons[currentLevel].colors = bcolor;
        currentLevelButton = levelButtons[currentLevel];
    }

    /// <summary>
    /// Here left means advancing to the next panel. The buttons are set for the panel being moved
    /// to: with 4 panels and panel 2 shown, moving left lands on panel 3, the last, so next is
    /// disabled; moving right from panel 1 lands on 0 and disables previous.
    /// </summary>
    public void ScrollLevel(bool left)
    {
        if(left && levelpanelnum+1 == levelsmenus.Length -1){
            nextPannelB.interactable = false;
        }else if(!left && levelpanelnum == 1){
            previousPannelB.interactable = false;
        }
        else
        {
            nextPannelB.interactable = true;
            previousPannelB.interactable = true;
        }
        if(left)
            StartCoroutine("Scrollleft");
        if (!left)
            StartCoroutine("Scrollright");
    }

    /// <summary>
    /// Increments levelpanelnum before animating, then slides the old panel toward -850 and the new
    /// one toward 0 in 30% steps; 0.7^40 leaves a negligible gap, which the final assignments close
    /// exactly.
    /// </summary>
    IEnumerator Scrollleft()
    {
        levelpanelnum++;
        for (int i = 0; i < 40; i++)
        {
            levelsmenus[levelpanelnum - 1].anchoredPosition = Vector2.Lerp(levelsmenus[levelpanelnum - 1].anchoredPosition, new Vector2(-850, 47), 0.3f);

            levelsmenus[levelpanelnum].anchoredPosition = Vector2.Lerp(levelsmenus[levelpanelnum].anchoredPosition, new Vector2(0, 47), 0.3f);

            yield return new WaitForSeconds(0.0000000000001f);
        }
        levelsmenus[levelpanelnum - 1].anchoredPosition = new Vector2(-850, 47);
        levelsmenus[levelpanelnum].anchoredPosition = new Vector2(0, 47);
    }

    /// <summary>
    /// Same as Scrollleft in the other direction: the panel being left moves toward 850 and the one
    /// before it returns to 0.
    /// </summary>
    IEnumerator Scrollright()
    {
        levelpanelnum--;
        for (int i = 0; i < 40; i++)
        {
            levelsmenus[levelpanelnum +1].anchoredPosition = Vector2.Lerp(levelsmenus[levelpanelnum +1].anchoredPosition, new Vector2(850, 47), 0.3f);

            levelsmenus[levelpanelnum].anchoredPosition = Vector2.Lerp(levelsmenus[levelpanelnum].anchoredPosition, new Vector2(0, 47), 0.3f);

            yield return new WaitForSeconds(0.0000000000001f);
        }
        levelsmenus[levelpanelnum + 1].anchoredPosition = new Vector2(850, 47);
        levelsmenus[levelpanelnum].anchoredPosition = new Vector2(0, 47);
    }

    /// <summary>
    /// Returns to the main menu mid-level: it resets the level to a fresh instance with no balls
    /// and slides the menu back in, leaving time slowed.
    /// </summary>
    public void PauseGame()
    {
        levelMenu.GetComponentInParent<Canvas>().enabled = false;
        menuc.enabled = true;
        Time.timeScale = 1e-06f;
        GameObject[] remainingballs = GameObject.FindGameObjectsWithTag("Ball");
        foreach (GameObject obj in remainingballs)
            Destroy(obj);
        Destroy(previewedlevel);
        previewedlevel = (GameObject)Instantiate(levels[currentLevel]);
        StartCoroutine("menuappear");
    }

    public void SettingsHomeB()
    {
        levelSelectC.gameObject.SetActive(false);
        menuc.enabled = true;
        StartCoroutine("menuappear");
    }

    public void SettingsPannel()
    {
        if(settingsP.gameObject.activeSelf)
            settingsP.gameObject.SetActive(false);
        else
            settingsP.gameObject.SetActive(true);
    }

    /// <summary>
    /// Unlike menudisappear, it leaves menuc enabled when done, since the menu stays on screen.
    /// </summary>
    IEnumerator menuappear()
    {
        StopCoroutine("menudisappear");
        for (int i = 0; i < 100; i++)
        {
            leftMenu.rectTransform.anchoredPosition = Vector2.Lerp(leftMenu.rectTransform.anchoredPosition, new Vector2(39, 0), 0.05f);
            bottomBar.rectTransform.anchoredPosition = Vector2.Lerp(bottomBar.rectTransform.anchoredPosition, new Vector2(0, 0), 0.05f);
            yield return new WaitForSeconds(0.0000000000001f);
        }
    }

    /// <summary>
    /// On the first run it writes a default save: 200 zero high scores, level 0, low quality and
    /// music on. The file is then read back in both cases, so gamedata comes from disk.
    /// </summary>
    void Load()
    {
        BinaryFormatter bf = new BinaryFormatter();
        if (!File.Exists(Application.persistentDataPath + "/gamedata.dat"))
        {
            FileStream file = File.Create(Application.persistentDataPath + "/gamedata.dat");
            GameData data = new GameData();
            int[] highScores = new int[200];
            for (int i = 0; i < highScores.Length - 1; i++)
            {
                highScores[i] = 0;
            }
            data.levelsHighScore = highScores;
            data.lastlevel = 0;
            data.highQuality = false;
            data.music = true;
            currentLevel = 0;
            bf.Serialize(file, data);
            file.Close();
        }
        FileStream file1 = File.OpenRead(Application.persistentDataPath + "/gamedata.dat");
        gamedata = (GameData)bf.Deserialize(file1);
        file1.Close();
    }

    //Message box stuff
    public void msgbox(int msg_index)
    {
        // msgIndex records which box is open so msgboxreturned can act on the answer. Cases 1 to 4
        // set the title, body, button labels and layout; any other index keeps the previous text
        // but still shows the canvas and slows time.
        msgIndex = msg_index;
        switch (msg_index)
        {
            case 1: // go pro
                msgTitle.text = "Go Pro";
                msgText.text = "Next levels are locked. Upgrade to pro or wait for next update to unlock more levels";
                msgPositive.text = "Go Pro";
                msgNegative.text = "Wait";
                msgText.alignment = TextAnchor.UpperCenter;
                msgText.fontSize = 26;
                break;

            case 2:
                msgTitle.text = "Exit";
                msgText.text = "Are you sure you want to exit?";
                msgPositive.text = "Yes";
                msgNegative.text = "No";
                msgText.alignment = TextAnchor.MiddleCenter;
                msgText.fontSize = 36;
                break;

            case 3:
                msgTitle.text = "Go Pro";
                msgText.text = "Pro feachers:\n* Unlock all levels\n * Remove all ads\n* All new updates fully unlocked\n* One time payment and you will get pro version for ever  ";
                msgPositive.text = "Go Pro";
                msgNegative.text = "Cancel";
                msgText.alignment = TextAnchor.UpperCenter;
                msgText.fontSize = 22;
                break;

            case 4:
                msgTitle.text = "Rate";
                msgText.text = "This game took me a lot of work to make, would you please help me improve by rating & reviewing the game in the app store ? your feedback is highly appriciated";
                msgPositive.text = "Rate";
                msgNegative.text = "Cancel";
                msgText.alignment = TextAnchor.UpperCenter;
                msgText.fontSize = 22;
                break;
        }
            
        msgcanvas.enabled = true;
        Time.timeScale = 1e-06f;
    }

    /// <summary>
    /// The checks run in order. A yes on box 1 opens box 3 instead of closing, and because the
    /// Gopro check has already run, Gopro waits for a yes on box 3. Any other answer hides the
    /// canvas, and a yes on box 2 then ends the process after the frame.
    /// </summary>
    public void msgboxreturned(bool yes)
    {
       if(yes && msgIndex == 4)
        {
            RateB();
        }
        if (yes && msgIndex == 3) // go pro
        {
            
            levelMenu.GetComponent<LevelCanvas>().Gopro();
        }
        if (yes && msgIndex == 1) // better buy pro
        {
            msgbox(3);
        }
        else
        {
            msgcanvas.enabled = false;
        }
        if((yes && msgIndex == 2))
        {
            StartCoroutine("Exit");
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then kills the current process directly instead of going
    /// through Application.Quit.
    /// </summary>
    IEnumerator Exit()
    {
        yield return new WaitForEndOfFrame();
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
    private int msgIndex;

    /// <summary>
    /// Refreshes each level button's score image from its saved high score, which serves as an
    /// index into scoreLights, so stored scores must stay within that array. It takes the second
    /// Image under each button, counting inactive ones.
    /// </summary>
    public void ShowHidePannels(int num)
    {
        levelButtonsImage = new Image[levelButtons.Length];
        for (int i = 0; i < levelButtons.Length;i++ )
        {
            levelButtonsImage[i] = levelButtons[i].GetComponentsInChildren<Image>(true)[1];
            levelButtonsImage[i].sprite = scoreLights[gamedata.levelsHighScore[i]];
        }
        StartCoroutine("menudisappear");
        levelSelectC.gameObject.SetActive(true);
        // Six levels per panel: level index 13 gives panel 2, so panels 0 and 1 sit at -850, panel
        // 2 at 0 and the rest at 850.
        levelpanelnum = currentLevel / 6;

        for (int j = 0; j < levelpanelnum; j++)
            levelsmenus[j].anchoredPosition = new Vector2(-850, 47);

        levelsmenus[levelpanelnum].anchoredPosition = new Vector2(0, 47);

        for (int j = levelpanelnum+1; j < levelsmenus.Length; j++)
            levelsmenus[j].anchoredPosition = new Vector2(850, 47);

        nextPannelB.interactable = previousPannelB.interactable = true;
        if (levelpanelnum == 0)
        {
            previousPannelB.interactable = false;
        }
        if (levelpanelnum == levelsmenus.Length - 1)
        {
            nextPannelB.interactable = false;
        }
    }
    private Image[] levelButtonsImage;
    /// <summary>
    /// Overwrites gamedata.dat with the current gamedata; changes from Music, Quality, levelwin and
    /// level loading stay in memory until this runs.
    /// </summary>
    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/gamedata.dat");
        bf.Serialize(file, gamedata);
        file.Close();
    }

    public void appquit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Undoes the 1e-06 slowdown set by the menus; Camrotatestandby stops orbiting once it sees
    /// this value.
    /// </summary>
    public void changetimescaleto1()
    {
        Time.timeScale = 1;
    }

    void OnDestroy()
    {
    }
}
