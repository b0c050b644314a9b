// One test a job the game does, through the start's scene and the game's own code, then the rules
// that the jobs rest on. The engine stand-in keeps static state, so the tests run one at a time.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own save folder, and
    /// Dispose deletes it.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    static ButtonListner Game => ButtonListner.gamecontrol;

    // Starts the game as the start does; played: the tutorial was seen on an earlier start.
    void Launch(bool played = true)
    {
        Directory.CreateDirectory(folder);
        // Writing HasPlayed=1 skips the tutorial. Launch(played: false) leaves the prefs as an
        // earlier start in this folder saved them.
        if (played) File.WriteAllText(Path.Combine(folder, "playerprefs.txt"), "HasPlayed=1");
        Scene.Build(folder);
        Host.Frame();
    }

    static void Click(string button)
    {
        // A press that finds nothing fails with the button's name as the message.
        Assert.True(Scene.Press(button), button);
        Host.Frame();
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    static Canvas Canvas(string name) => GameObject.Find(name).GetComponent<Canvas>();
    static bool Shown(string name) => GameObject.Find(name) != null;
    static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;
    static int Balls => GameObject.FindGameObjectsWithTag("Ball").Length;
    static Transform MainCamera => GameObject.FindWithTag("MainCamera").transform;
    static int Said(string part) => Host.Log.Count(l => l.Contains(part));

    // Level n (1-based) set up behind the HUD, then started.
    void Play(int level = 1)
    {
        Launch();
        // LoadLevel takes a 0-based index, so level 15 loads index 14.
        if (level > 1) Game.LoadLevel(level - 1);
        Click("Play");
        Host.Run(2);
        // HideShowB starts the level: the button reads "Start" before it and "Pause" after it.
        Click("HideShowB");
    }

    public void Dispose()
    {
        // Runs after every test, so any logged line starting with "error" fails the test that
        // caused it.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("error"));
        Directory.Delete(folder, true);
    }

    [Fact]
    public void Launch_CreatesOrReadsTheSaveAndPreviewsTheLastLevel()
    {
        Launch();
        Assert.True(File.Exists(Path.Combine(folder, "gamedata.dat")));
        Assert.True(Game.gamedata.music && !Game.gamedata.highQuality);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal("Level 1", Text("LevelTitle"));
        Vector3 before = MainCamera.position;
        Host.Run(1);
        Assert.NotEqual(before, MainCamera.position);

        Game.gamedata.lastlevel = 2;
        Game.Save();
        Launch();
        // lastlevel is 0-based: 2 previews Level 3 and unlocks the first three buttons, so button
        // 4 stays locked.
        Assert.Equal("Level 3", Text("LevelTitle"));
        Assert.Equal("Level3(Clone)", GameObject.FindWithTag("Levels").name);
        Assert.Equal(new[] { true, true, true, false }, Game.levelButtons.Take(4).Select(b => b.interactable));
    }

    [Fact]
    public void Tutorial_ShowsOnTheFirstStartOnly()
    {
        Launch(played: false);
        Assert.True(Shown("Tutorial"));
        Assert.False(Canvas("MainMenu").enabled);
        Click("TutorialEnd");
        Assert.False(Shown("Tutorial"));
        Assert.True(Canvas("MainMenu").enabled && Shown("Level1(Clone)"));
        // The folder outlives Launch, so this start reads the flag saved by the first start even
        // though no prefs file is written here.
        Launch(played: false);
        Assert.False(Shown("Tutorial"));
    }

    [Fact]
    public void Play_ShowsTheLevelsObjectives()
    {
        Launch();
        Click("Play");
        Host.Run(2);
        Assert.False(Canvas("MainMenu").enabled);
        // Level 1 needs 1 green barrel, allows 1 red (0 extra) and gives 3 balls (1 extra).
        Assert.Equal(new[] { "Level 1", "MAIN OBJECTIVES", "1", "1", "0", "3", "1" },
            new[] { "LevelNum", "Objectives", "GreenBarrels", "RedLimit", "RedLimitExtra", "Balls", "BallsExtra" }.Select(Text));
        Assert.Equal("Start", Game.retryBText.text);
    }

    [Fact]
    public void StartPauseResume_FollowTheButtonText()
    {
        Play();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Pause", Game.retryBText.text);
        Click("Pause");
        Assert.NotEqual(1, Time.timeScale);
        Assert.Equal("Resume", Game.retryBText.text);
        Click("HideShowB");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Throw_CountsTheBallsDownToLevelFailed()
    {
        Play();
        Scene.Tap(640, 360);
        Host.Frame();
        Assert.Equal(1, Said("sound: launch"));
        Assert.Equal("2", Text("Balls"));
        Click("Pause");
        // A tap while paused throws nothing, so the count stays at 2.
        Scene.Tap(640, 360);
        Click("HideShowB");
        Assert.Equal("2", Text("Balls"));
        Scene.Tap(640, 360);
        Assert.Equal(new[] { "1", "-1", "wrong" }, new[] { Text("Balls"), Text("BallsExtra"), Sprite("ExtraBallsMark") });
        Scene.Tap(640, 360);
        // With no balls left this tap throws nothing, so three balls stay in the scene after four
        // taps.
        Scene.Tap(640, 360);
        Assert.Equal(3, Balls);
        Assert.Equal(new[] { "0", "Out of Balls Count Down", "8" }, new[] { Text("Balls"), Text("CountDownTitle"), Text("CountDown") });
        Host.Run(8.1f);
        Assert.Equal("LEVEL FAILED", Text("Objectives"));
    }

    [Fact]
    public void Barrels_LastGreenWinsWithStarsUnlockAndSave()
    {
        Play();
        Scene.Enter("Red1", "Bottom");
        // The first red uses up the main limit and puts the extra to -1, and the barrel is
        // removed.
        Assert.Equal(new[] { "0", "-1", "wrong" }, new[] { Text("RedLimit"), Text("RedLimitExtra"), Sprite("ExtraRedMark") });
        Assert.False(Shown("Red1"));
        Scene.Enter("Green1", "Bottom");
        Host.Frame();
        Assert.Equal(new[] { "0", "Win Count Down", "3" }, new[] { Text("GreenBarrels"), Text("CountDownTitle"), Text("CountDown") });
        // The 3-second win countdown ends well within 7 seconds. The red past the extra limit
        // leaves 2 of 3 stars.
        Host.Run(7);
        Assert.Equal(new[] { "LEVEL CLEARED", "Next", "greenLed", "greenLed", "grayLed" },
            new[] { Text("Objectives"), Game.retryBText.text, Sprite("Star1"), Sprite("Star2"), Sprite("Star3") });
        Assert.True(Game.levelButtons[1].interactable);
        // A fresh start must read back the high score and preview the unlocked level 2, which
        // shows the win was saved.
        Launch();
        Assert.Equal(2, Game.gamedata.levelsHighScore[0]);
        Assert.Equal("Level 2", Text("LevelTitle"));
    }

    [Fact]
    public void BarrelRules_RedPastTheMainLimitFailsEvenWithAWinPending()
    {
        Play();
        Scene.Enter("Green1", "Bottom");
        // Green1 has started the win countdown, but Red2 goes past the red limit of 1, and the
        // level fails at once.
        Scene.Enter("Red1", "Bottom");
        Scene.Enter("Red2", "Bottom");
        Assert.Equal(new[] { "LEVEL FAILED", "Retry" }, new[] { Text("Objectives"), Game.retryBText.text });
        Host.Run(4);
        Assert.Equal("LEVEL FAILED", Text("Objectives"));
        Assert.Equal(0, Said("sound: win"));
    }

    [Fact]
    public void BallRules_TheLastBallWaitsForAPendingWin()
    {
        Play();
        Scene.Tap(640, 360);
        Scene.Tap(640, 360);
        Scene.Enter("Green1", "Bottom");
        // The last ball's out-of-balls countdown must not fail the level while the win countdown
        // is running.
        Scene.Tap(640, 360);
        Host.Run(9);
        Assert.Equal("LEVEL CLEARED", Text("Objectives"));
    }

    [Fact]
    public void RetryNextPrevious_AndGoProPastTheFreeLevels()
    {
        Play();
        Scene.Enter("Red1", "Bottom");
        Scene.Enter("Red2", "Bottom");
        Click("HideShowB");
        Host.Frame();
        // After a failure, HideShowB resets the level: the red limit is back to 1 and the button
        // reads "Start".
        Assert.Equal(new[] { "Start", "1" }, new[] { Game.retryBText.text, Text("RedLimit") });
        Click("HideShowB");
        Scene.Enter("Green1", "Bottom");
        Host.Run(8);
        Click("HideShowB");
        Host.Frame();
        Assert.Equal("Level 2", Text("LevelNum"));
        Click("PrevLevel");
        Host.Frame();
        Assert.Equal("Level 1", Text("LevelNum"));
        Game.LoadLevel(29);
        Host.Frame();
        // Index 29 is level 30. Going past it without pro opens the Go Pro box and stays on level
        // 30.
        Game.LoadNextLevel();
        Assert.Equal(new[] { "Go Pro", "Wait" }, new[] { Text("MsgTitle"), Text("NoText") });
        Assert.Equal("Level 30", Text("LevelNum"));
    }

    [Fact]
    public void LevelSelect_PanelsScoreLightsAndScrolling()
    {
        Launch();
        Game.gamedata.levelsHighScore[0] = 3;
        Click("Levels");
        Assert.Equal("threeStars", Sprite("Level1Light"));
        Assert.Equal(new Vector2(0, 47), Game.levelsmenus[0].anchoredPosition);
        Assert.False(GameObject.Find("PrevPanel").GetComponent<Button>().interactable);
        for (int i = 0; i < 10; i++)
        {
            Click("NextPanel");
            Host.Run(1);
        }
        // Ten Next clicks go from panel 0 to panel 10, the last. The panel left behind sits 850 to
        // the left, at (-850, 47).
        Assert.Equal(new Vector2(0, 47), Game.levelsmenus[10].anchoredPosition);
        Assert.Equal(new Vector2(-850, 47), Game.levelsmenus[9].anchoredPosition);
        Assert.False(GameObject.Find("NextPanel").GetComponent<Button>().interactable);
        Click("PrevPanel");
        Assert.True(GameObject.Find("NextPanel").GetComponent<Button>().interactable);
        Click("Home");
        Assert.False(Shown("LevelSelect"));
        Assert.True(Canvas("MainMenu").enabled);
    }

    [Fact]
    public void LevelSelect_ChoosingALevelSetsTitleHighlightAndPlay()
    {
        Launch();
        Game.gamedata.lastlevel = 1;
        // lastlevel 1 with LoadNextLevel selects level 2. Choosing Level1 then gives button 0 the
        // highlight and button 1 its old colour.
        Game.LoadNextLevel();
        Click("Levels");
        Click("Level1");
        Click("Home");
        Assert.Equal("Level 1", Text("LevelTitle"));
        Assert.Equal(Game.bcolor.normalColor, Game.levelButtons[0].colors.normalColor);
        Assert.Equal(Game.bOldcolor.normalColor, Game.levelButtons[1].colors.normalColor);
        Click("Play");
        Host.Frame();
        Assert.Equal("Level 1", Text("LevelNum"));
    }

    [Fact]
    public void BackToMenu_RemovesTheBallsAndPreviewsTheLevel()
    {
        Play();
        Scene.Tap(640, 360);
        Click("Pause");
        Click("Menu");
        Host.Frame();
        Assert.Equal(0, Balls);
        Assert.True(Canvas("MainMenu").enabled && !Canvas("LevelHUD").enabled);
        Assert.True(Shown("Level1(Clone)"));
        // Going back to the menu from pause keeps time paused.
        Assert.NotEqual(1, Time.timeScale);
    }

    [Fact]
    public void Settings_MusicAndQualityAreKeptForTheNextStart()
    {
        Launch();
        Click("Settings");
        Click("Music");
        Click("Quality");
        Assert.False(GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled);
        Assert.Equal(new[] { "musicOff", "qualityHigh" }, new[] { Sprite("Music"), Sprite("Quality") });
        // Quality high is level 4 and the fresh-save default is 1. Both settings must survive a
        // new start.
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Click("Settings");
        Assert.False(Shown("SettingsPanel"));
        Launch();
        Assert.False(GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled);
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { "musicOff", "qualityHigh" }, new[] { Game.musicB.image.sprite.name, Game.qualityB.image.sprite.name });
    }

    [Fact]
    public void MessageBoxes_AnswersAndTheRatePromptOfLevel15()
    {
        Launch();
        Click("Rate");
        Click("Yes");
        Assert.Equal(1, Said("open url: market://"));
        Assert.False(Canvas("MsgBox").enabled);
        Game.msgbox(1);
        Click("Yes");
        Assert.Equal("Cancel", Text("NoText"));
        // msgbox(1)'s first Yes turns No into Cancel. Only the second Yes tries the purchase,
        // which stays unbought.
        Click("Yes");
        Assert.Equal(1, Said("not bought"));
        Click("GoPro");
        Click("No");
        Assert.False(Canvas("MsgBox").enabled);
        Assert.Equal(1, Said("not bought"));
        Play(15);
        Assert.Equal("Rate", Text("MsgTitle"));
        Assert.True(Canvas("MsgBox").enabled);
    }

    // Exit's yes and appquit end the program, so they run in the start itself.
    [Fact]
    public void ExitAndQuit_EndTheProgram()
    {
        Launch();
        // Launch here only creates the folder and the save that the child processes start from.
        foreach (string clicks in new[] { "click Exit\nclick Yes\n", "click Quit\n" })
        {
            // Each script runs the game in its own dotnet process on this folder. A "show" that
            // still runs would print the time scale, so output without "timeScale" means the
            // clicks ended the program before "wait 1" was over.
            var start = new ProcessStartInfo("dotnet", new[] { Path.ChangeExtension(typeof(Scene).Assembly.Location, "dll"), folder })
                { RedirectStandardInput = true, RedirectStandardOutput = true };
            Process p = Process.Start(start);
            p.StandardInput.Write(clicks + "wait 1\nshow\n");
            p.StandardInput.Close();
            Assert.True(p.WaitForExit(30000));
            Assert.DoesNotContain("timeScale", p.StandardOutput.ReadToEnd());
        }
    }

    [Fact]
    public void GoPro_StoreAnswersUnpaidUntilATestCompletesThePurchase()
    {
        Launch();
        Game.levelMenu.GetComponent<LevelCanvas>().Gopro();
        // Asking the store does not make the game pro. Only a completed purchase does, and it
        // hides the banner.
        Assert.False(Game.pro);
        SoomlaStore.CompletePurchase(soomlamy.PRO_ITEM_ID);
        Assert.True(Game.pro);
        Assert.Equal("ad: banner hidden", Host.Log.Last());
    }

    [Fact]
    public void Ads_BannerInPlayInterstitialEveryThirdNoneWhenPro()
    {
        Play();
        Assert.Equal("ad: banner shown", Host.Log.Last(l => l.StartsWith("ad: banner")));
        Assert.Equal(0, Said("interstitial"));
        Click("Pause");
        Assert.Equal("ad: banner hidden", Host.Log.Last(l => l.StartsWith("ad: banner")));
        Click("Retry");
        Host.Frame();
        Assert.Equal(1, Said("interstitial"));
        Click("Retry");
        Click("Retry");
        Click("HideShowB");
        Scene.Enter("Green1", "Bottom");
        Host.Run(8);
        Assert.Equal(2, Said("interstitial"));
        Click("HideShowB");
        Click("Retry");
        Click("Retry");
        Assert.Equal(3, Said("interstitial"));
        // Once pro, four rounds of retry, start and pause must log no ad line at all.
        SoomlaStore.CompletePurchase(soomlamy.PRO_ITEM_ID);
        int ads = Said("ad: ");
        for (int i = 0; i < 4; i++)
        {
            Click("Retry");
            Click("HideShowB");
            Click("Pause");
        }
        Assert.Equal(ads, Said("ad: "));
    }

    [Fact]
    public void RateAndShare_OpenTheMarketAndSendTheLink()
    {
        Launch();
        Game.RateB();
        Assert.StartsWith("open url: market://details?id=", Host.Log.Last());
        Click("Share");
        string intent = Host.Log.Last();
        Assert.Contains("startActivity", intent);
        Assert.Contains("setType(text/plain)", intent);
        Assert.Contains("EXTRA_TEXT, https://play.google.com/store/apps/details?id=", intent);
    }

    [Fact]
    public void Inspect_OrbitsAndZoomsFromTheMainCamerasPose()
    {
        Play();
        Transform main = MainCamera;
        Click("Inspect");
        Transform inspect = GameObject.Find("Inspect Camera").transform;
        Assert.NotEqual(1, Time.timeScale);
        Assert.False(Canvas("LevelHUD").enabled);
        Assert.Equal(main.position, inspect.position);
        // The magnitude is the distance from the world origin. Dragging must keep it to 3
        // decimals, and a pinch of 400 must bring it 2 closer.
        float distance = inspect.position.magnitude;
        Scene.Drag(30, 10);
        Assert.NotEqual(main.position, inspect.position);
        Assert.Equal(distance, inspect.position.magnitude, 3);
        Scene.Pinch(400);
        Assert.Equal(distance - 2, inspect.position.magnitude, 2);
        Click("InspectBack");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void Camera_TurnsWhilePausedReturnsAndSwaysInPlay()
    {
        Launch();
        Click("Play");
        Host.Run(2);
        Vector3 home = new Vector3(0, 3.33f, -15.7f);
        Assert.NotEqual(home, MainCamera.position);
        Click("HideShowB");
        // While paused before the start, the camera turns away. Starting puts it back on its home
        // pose at once, and play sways it again within half a second.
        Assert.Equal(home, MainCamera.position);
        Host.Run(0.5f);
        Assert.NotEqual(home, MainCamera.position);
    }

    [Fact]
    public void GateButton_OpensTheHingesForOpenTimeSeconds()
    {
        Play(2);
        Scene.Tap(640, 360);
        Scene.Hit("Ball(Clone)", "GateButton", 5);
        Host.Frame();
        HingeJoint[] hinges = GameObject.Find("Gate").GetComponents<HingeJoint>();
        // The hit opens every hinge on the gate to -180. After the 5-second open time they return
        // to 0 and the light turns red.
        Assert.All(hinges, h => Assert.Equal(-180, h.spring.targetPosition));
        Assert.Equal(Color.green, GameObject.Find("GateButton").GetComponent<Renderer>().material.color);
        Assert.Equal(Color.green, GameObject.Find("GateLight").GetComponent<Light>().color);
        Host.Run(5.1f);
        Assert.All(hinges, h => Assert.Equal(0, h.spring.targetPosition));
        Assert.Equal(Color.red, GameObject.Find("GateLight").GetComponent<Light>().color);
    }

    [Fact]
    public void Sounds_GroundBallsAndBarrels()
    {
        Play();
        Scene.Tap(640, 360);
        Scene.Tap(640, 360);
        Scene.Hit("Ball(Clone)", "Ground", 5);
        Scene.Hit("Green1", "Ground", 5);
        Assert.Equal(1, Said("sound: metal on Ground"));
        Assert.Equal(1, Said("sound: barrel on Ground"));
        Host.Run(1);
        // A ball hitting a ball logs the sound once for each ball.
        Scene.Hit("Ball(Clone)", "Ball(Clone)", 5);
        Assert.Equal(2, Said("sound: metal on Ball(Clone)"));
        Host.Run(1);
        Scene.Hit("Ball(Clone)", "Red1", 20);
        // Two hits close together give one sound, at volume 0.5 and pitch 0.5 to 2.
        Scene.Hit("Ball(Clone)", "Red1", 40);
        AudioSource red = GameObject.Find("Red1").GetComponent<AudioSource>();
        Assert.Equal(0.5f, red.volume);
        Assert.InRange(red.pitch, 0.5f, 2f);
        Assert.Equal(1, Said("on Red1"));
    }

    [Fact]
    public void Screenshot_ByTheButtonAndByTheKey()
    {
        Launch();
        Click("Screenshot");
        Assert.Single(Directory.GetFiles(folder, "screen_*.png"));
        File.Delete(Directory.GetFiles(folder, "screen_*.png")[0]);
        Scene.Key("k");
        Assert.Single(Directory.GetFiles(folder, "screen_*.png"));
    }

    [Fact]
    public void Ball_RemovesItselfAfterSomeSeconds()
    {
        Play();
        Scene.Tap(640, 360);
        Host.Run(5);
        Assert.Equal(1, Balls);
        // The ball is still there at 5 seconds and gone by 6.5.
        Host.Run(1.5f);
        Assert.Equal(0, Balls);
    }

    [Fact]
    public void Animate_PlaysWhenTheObjectStarts()
    {
        Launch();
        Game.LoadLevel(2);
        Host.Frame();
        Assert.Equal(1, Said("animation plays on Windmill"));
    }

    [Fact]
    public void LastLevel_ShowsTheGameOverAndFinishReturnsToTheMenu()
    {
        Launch();
        SoomlaStore.CompletePurchase(soomlamy.PRO_ITEM_ID);
        // Index 65 is played with pro bought. Its three greens end the game: "Finish" shows, and
        // pressing it returns to the menu.
        Game.gamedata.lastlevel = 65;
        Game.LoadLevel(65);
        Click("Play");
        Host.Run(2);
        Click("HideShowB");
        foreach (string green in new[] { "Green1", "Green2", "Green3" }) Scene.Enter(green, "Bottom");
        Host.Run(10);
        Assert.True(Shown("GameOver(Clone)"));
        Assert.Equal("Finish", Game.retryBText.text);
        Click("Pause");
        Assert.True(Canvas("MainMenu").enabled);
    }

    [Fact]
    public void LevelWin_UnlocksUpToTheLastFreeLevelAndKeepsTheHighScore()
    {
        Launch();
        Game.levelwin(3);
        // A lower score does not replace the high score: after 3 and then 1 stars, lastlevel is 1
        // and the high score stays 3.
        Game.levelwin(1);
        Assert.Equal(new[] { 1, 3 }, new[] { Game.gamedata.lastlevel, Game.gamedata.levelsHighScore[0] });
        Game.gamedata.lastlevel = 29;
        Game.LoadLevel(29);
        // Without pro, a win at index 29 leaves lastlevel at 29 and keeps button 30 locked.
        Game.levelwin(1);
        Assert.Equal(29, Game.gamedata.lastlevel);
        Assert.False(Game.levelButtons[30].interactable);
    }

    [Fact]
    public void ChangeTimeScaleTo1_SetsTimeScale()
    {
        Launch();
        Game.changetimescaleto1();
        Assert.Equal(1, Time.timeScale);
    }
}
