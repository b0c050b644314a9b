// The scene of the start, built in code as the game's scene would hold it: every field that the scripts
// read is filled and each button is wired to the method that its click calls. Art and sounds are blank
// placeholders with names.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the example scene through Host and turns the player's typed commands into touches, keys,
/// clicks, collisions and triggers. Show prints the screen's state as text.
/// </summary>
public static class Scene
{
    public static void Build(string dataFolder)
    {
        // Reset empties Host's objects, routines, invokes and log, sets timeScale to 1, clears
        // touches and the store's events and balances, so a second Build starts from nothing.
        Host.Reset();
        Directory.CreateDirectory(dataFolder);
        // Both paths point at the data folder, so anything the scripts write under either path
        // lands there.
        Application.persistentDataPath = Application.dataPath = dataFolder;
        // Objects runs with Host's loading flag set, so no Awake or OnEnable runs until every
        // object and field below is filled. After that, each root object and its children wake
        // together.
        Host.Load(Objects);
    }

    /// <summary>
    /// A null parent gives a root object. Only roots are refreshed at the end of Host.Load, and the
    /// refresh reaches their children from there.
    /// </summary>
    static GameObject Make(string name, Component parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.parent = parent?.transform;
        return g;
    }

    /// <summary>
    /// Every UI element gets a RectTransform next to its own component, and only that component is
    /// returned.
    /// </summary>
    static T Ui<T>(string name, Component parent) where T : Component =>
        Make(name, parent, typeof(RectTransform), typeof(T)).GetComponent<T>();

    static Text Label(string name, Component parent, string text = "")
    {
        Text t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The action is stored in onClick and called directly by Press. A child label named name +
    /// "Text" is made only when label is not null, so an empty string still gives a Text child.
    /// </summary>
    static Button Click(string name, Component parent, Action click, string label = null)
    {
        Button b = Make(name, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        b.onClick = click;
        if (label != null) Label(name + "Text", b, label);
        return b;
    }

    /// <summary>
    /// Art and sounds carry nothing but a name, which Show prints as &lt;name&gt;.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };
    static AudioClip Sound(string name) => new AudioClip { name = name };
    /// <summary>
    /// Makes three images, for example "Star" gives Star1, Star2 and Star3, each with a sprite
    /// named "star".
    /// </summary>
    static Image[] Images(string name, Component parent) =>
        new[] { 1, 2, 3 }.Select(i => { Image image = Ui<Image>(name + i, parent); image.sprite = Art(name.ToLower()); return image; }).ToArray();

    static void Objects()
    {
        // The music's AudioSource sits on EventSystem, and Show finds it by that name to report
        // music on or off.
        Make("EventSystem", null, typeof(EventSystem), typeof(AudioSource)).GetComponent<AudioSource>().clip = Sound("music");

        GameObject cam = Make("Main Camera", null, typeof(RectTransform), typeof(Camera), typeof(Skybox), typeof(ButtonListner),
            typeof(Camrotatestandby), typeof(RotateMaunCamera), typeof(Test), typeof(ThrowBall));
        // Show finds the main camera by this tag.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 3.33f, -15.7f);
        cam.transform.LookAt(Vector3.zero);
        RotateMaunCamera sway = cam.GetComponent<RotateMaunCamera>();
        sway.speed = 10;
        sway.axis = Vector3.up;
        sway.maxleft = 30;
        sway.maxright = 10;
        ButtonListner bl = cam.GetComponent<ButtonListner>();
        // 65 is the last index of the 66 levels built into bl.levels.
        bl.lastLevelNum = 65;
        bl.lastFreeLevelNum = 29;
        bl.bcolor.normalColor = new Color(1, 0.8f, 0);
        bl.bOldcolor.normalColor = new Color(1, 1, 1);
        // The index is the number of stars: entry 0 is "noStars" and entry 3 is "threeStars".
        bl.scoreLights = new[] { "noStars", "oneStar", "twoStars", "threeStars" }.Select(Art).ToArray();
        bl.musicOnSprite = Art("musicOn");
        bl.musicOffSprite = Art("musicOff");
        bl.qulityHighSprite = Art("qualityHigh");
        bl.qulityLowSprite = Art("qualityLow");

        GameObject inspect = Make("Inspect Camera", null, typeof(Camera), typeof(Skybox), typeof(TextureCameraRotate));
        // The chained assignment gives bl.inspectCam and the rotator's cam the same Camera.
        bl.inspectCam = inspect.GetComponent<TextureCameraRotate>().cam = inspect.GetComponent<Camera>();

        Canvas menu = bl.menuc = Ui<Canvas>("MainMenu", null);
        Image left = bl.leftMenu = Ui<Image>("LeftMenu", menu);
        Click("Play", left, bl.StartB, "Play");
        Click("Levels", left, () => bl.ShowHidePannels(0), "Levels");
        Click("Settings", left, bl.SettingsPannel, "Settings");
        Click("Help", left, bl.tutorialB, "Help");
        Click("Rate", left, () => bl.msgbox(4), "Rate");
        Click("Share", left, bl.ShareB, "Share");
        Click("GoPro", left, () => bl.msgbox(3), "Go Pro");
        Click("Exit", left, () => bl.msgbox(2), "Exit");
        Image bottom = bl.bottomBar = Ui<Image>("BottomBar", menu);
        bl.levelTitle = Label("LevelTitle", bottom);
        Click("Screenshot", bottom, cam.GetComponent<Test>().TakeHiResShot, "Screenshot");
        Click("Quit", bottom, bl.appquit, "Quit");
        Image settings = bl.settingsP = Ui<Image>("SettingsPanel", menu);
        // Each toggle is followed by Save, so a changed setting is stored at once.
        bl.musicB = Click("Music", settings, () => { bl.Music(); bl.Save(); });
        bl.qualityB = Click("Quality", settings, () => { bl.Quality(); bl.Save(); });
        settings.gameObject.SetActive(false);

        Canvas select = bl.levelSelectC = Ui<Canvas>("LevelSelect", null);
        // The 66 level buttons are split into 11 panels of six.
        bl.levelsmenus = new RectTransform[11];
        bl.levelButtons = new Button[66];
        // i / 6 picks the panel, and a new panel is made when i % 6 is 0. For example, i = 13 goes
        // to levelsmenus[2] ("Panel3") as button "Level14", which loads level 13.
        for (int i = 0; i < 66; i++)
        {
            // The lambda captures a copy of i. A for loop shares one variable, so capturing i
            // itself would leave every button seeing 66.
            int level = i;
            if (i % 6 == 0) bl.levelsmenus[i / 6] = Ui<RectTransform>("Panel" + (i / 6 + 1), select);
            Button b = bl.levelButtons[i] = Click("Level" + (i + 1), bl.levelsmenus[i / 6], () => bl.LoadLevel(level));
            b.interactable = false;
            Ui<Image>("Level" + (i + 1) + "Light", b);
        }
        bl.nextPannelB = Click("NextPanel", select, () => bl.ScrollLevel(true), ">");
        bl.previousPannelB = Click("PrevPanel", select, () => bl.ScrollLevel(false), "<");
        Click("Home", select, bl.SettingsHomeB, "Home");
        select.gameObject.SetActive(false);

        Canvas box = bl.msgcanvas = Ui<Canvas>("MsgBox", null);
        bl.msgTitle = Label("MsgTitle", box);
        bl.msgText = Label("MsgText", box);
        // The message box keeps the Text labels of Yes and No, not the buttons themselves.
        bl.msgPositive = Click("Yes", box, () => bl.msgboxreturned(true), "").GetComponentInChildren<Text>();
        bl.msgNegative = Click("No", box, () => bl.msgboxreturned(false), "").GetComponentInChildren<Text>();

        bl.tutorialc = Ui<Canvas>("Tutorial", null).gameObject;
        Ui<Image>("TutorialPicture", bl.tutorialc.transform).sprite = Art("tutorial");
        Click("TutorialEnd", bl.tutorialc.transform, bl.tutorialend, "OK");
        bl.tutorialc.SetActive(false);

        Canvas hud = Ui<Canvas>("LevelHUD", null);
        GameObject panel = bl.levelMenu = Make("LevelMenu", hud, typeof(RectTransform), typeof(LevelCanvas), typeof(AudioSource));
        // ThrowBall finds this panel by the "LevelMenu" tag to send it BallThrow.
        panel.tag = "LevelMenu";
        ((RectTransform)panel.transform).anchoredPosition = new Vector2(0, -400);
        LevelCanvas lc = panel.GetComponent<LevelCanvas>();
        lc.maincamera = cam.GetComponent<Camera>();
        lc.LevelNum = Label("LevelNum", lc);
        lc.greenbarreltext = Label("GreenBarrels", lc);
        lc.RedBarrelMainText = Label("RedLimit", lc);
        lc.RedBarrelSecText = Label("RedLimitExtra", lc);
        lc.BallMainText = Label("Balls", lc);
        lc.BallSecText = Label("BallsExtra", lc);
        lc.MainObjectiveStatus = Ui<Image>("MainObjectiveMark", lc);
        lc.ExtraObjStatus1 = Ui<Image>("ExtraBallsMark", lc);
        lc.ExtraObjStatus2 = Ui<Image>("ExtraRedMark", lc);
        lc.backpannel = Ui<Image>("BackPanel", lc);
        lc.objectivetext = Label("Objectives", lc.backpannel);
        lc.stars = Images("Star", lc.backpannel);
        lc.notices = Images("Notice", lc.backpannel);
        lc.nextLevelB = Click("NextLevel", lc.backpannel, bl.LoadNextLevel, "Next level");
        lc.previousLevelB = Click("PrevLevel", lc.backpannel, bl.LoadPrevLevel, "Previous level");
        lc.retryB = Click("Retry", lc.backpannel, bl.retryb, "Retry");
        lc.menuB = Click("Menu", lc.backpannel, bl.PauseGame, "Menu");
        lc.goprob = Click("GoProHUD", lc.backpannel, () => bl.msgbox(3), "Go Pro");
        lc.bottombar = Ui<Image>("HUDBottomBar", lc);
        // One button fills three fields: hideNextB, its RectTransform as HideShowB, and its child
        // label as bl.retryBText.
        lc.hideNextB = Click("HideShowB", lc.bottombar, bl.RetryLevel, "Start");
        lc.HideShowB = lc.hideNextB.GetComponent<RectTransform>();
        bl.retryBText = lc.hideNextB.GetComponentInChildren<Text>();
        lc.ingamebottombar = Ui<Image>("InGameBar", lc);
        Click("Pause", lc.ingamebottombar, lc.hide, "Pause");
        Click("Inspect", lc.ingamebottombar, bl.inspect, "Inspect");
        // The countdown carries its own Text, read through lc.countDowntext, and a separate child
        // label kept as tt.
        GameObject countDown = Make("CountDown", lc, typeof(RectTransform), typeof(Text), typeof(countDownText));
        countDown.GetComponent<countDownText>().tt = Label("CountDownTitle", countDown.transform);
        lc.countDowntext = countDown.GetComponent<Text>();
        lc.particles = new[] { 1, 2, 3 }.Select(i => Make("Particles" + i, lc, typeof(ParticleSystem))).ToArray();
        lc.wrongImage = Art("wrong");
        lc.rightImage = Art("right");
        lc.gosprite = Art("go");
        lc.resumesprite = Art("resume");
        lc.retrysprite = Art("retry");
        lc.nextlvlprite = Art("next");
        lc.greenled = Art("greenLed");
        lc.grayled = Art("grayLed");
        lc.showSound = Sound("show");
        lc.lostSound = Sound("lost");
        lc.winSound = Sound("win");
        lc.sbs = new[] { "sky1", "sky2", "sky3" }.Select(n => new Material { name = n }).ToArray();

        // The inspect view's back button, as the scene wires it: main camera, HUD and play come back.
        Canvas inspectUi = Ui<Canvas>("InspectUI", inspect.transform);
        Click("InspectBack", inspectUi, () => { lc.maincamera.enabled = true; inspect.SetActive(false); hud.enabled = true; bl.changetimescaleto1(); }, "Back");
        // The inspect view starts inactive, as the settings, level select and tutorial do.
        inspect.SetActive(false);

        bl.levels = Enumerable.Range(0, 66).Select(Level).ToArray();
        // The ball is a template. ThrowBall copies it through ButtonListner.gamecontrol.balls and
        // sends each copy DestroyYourSelf later.
        GameObject ball = bl.balls = Make("Ball", null, typeof(Collider), typeof(Rigidbody), typeof(AudioSource), typeof(ballSounds), typeof(destroyball));
        ball.tag = "Ball";
        ballSounds sounds = ball.GetComponent<ballSounds>();
        sounds.launch = Sound("launch");
        sounds.hitMetal = Sound("metal");
        // Marked as a prefab, the template never runs its scripts. Only copies made by Host.Clone,
        // which clears the asset mark, come into play.
        Host.Prefab(ball);
        Host.Prefab(lc.gameOverPrefab = Make("GameOver", null));
    }

    // Level n: green barrels to knock into the pit, two red ones to keep out of it, and on some levels a
    // gate button or an animated object.
    static GameObject Level(int n)
    {
        GameObject root = Make("Level" + (n + 1), null);
        // Show finds the level on screen by this tag.
        root.tag = "Levels";
        // The count of green barrels cycles 1, 2, 3: n = 0 gives 1, n = 4 gives 2, and n = 8 gives
        // 3.
        int greens = 1 + n % 3;
        BareelDestroyBottom bottom = Make("Bottom", root.transform, typeof(Collider), typeof(BareelDestroyBottom)).GetComponent<BareelDestroyBottom>();
        bottom.GreenBarrelTotal = greens;
        bottom.maxRedBarrelObj = 1;
        // The level allows two balls more than there are green barrels. For example, 3 greens give
        // ballTotal 5 and ballMaxExtra 3.
        bottom.ballTotal = greens + 2;
        bottom.ballMaxExtra = greens;
        bottom.levelnum = n + 1;
        GroundHit ground = Make("Ground", root.transform, typeof(Collider), typeof(AudioSource), typeof(GroundHit)).GetComponent<GroundHit>();
        ground.hitBarrel = Sound("barrel");
        ground.hitMetal = Sound("metal");
        // The first greens barrels are green and the last two are red. With greens = 2 the names
        // are Green1, Green2, Red1 and Red2.
        for (int i = 1; i <= greens + 2; i++)
        {
            GameObject barrel = Make(i <= greens ? "Green" + i : "Red" + (i - greens), root.transform, typeof(Collider), typeof(AudioSource), typeof(barrelsound));
            barrel.tag = i <= greens ? "GreenBarrel" : "RedBarrel";
            barrel.GetComponent<AudioSource>().clip = Sound("barrel");
        }
        // Gate levels are the ones with two green barrels (n % 3 == 1). Show prints the light's
        // colour and the targetPosition of each of the gate's two hinges.
        if (n % 3 == 1)
        {
            OpenButton button = Make("GateButton", root.transform, typeof(Collider), typeof(Renderer), typeof(OpenButton)).GetComponent<OpenButton>();
            Make("GateLight", button, typeof(Light));
            button.OpenTime = 5;
            button.container = Make("Gate", root.transform, typeof(HingeJoint), typeof(HingeJoint));
        }
        // Levels with three green barrels (n % 3 == 2) get the windmill instead.
        if (n % 3 == 2) Make("Windmill", root.transform, typeof(Animation), typeof(animate));
        // Each level is a prefab, so only a copy of it comes into play.
        Host.Prefab(root);
        return root;
    }

    // A click reaches a button only when it is shown on an enabled canvas and can be clicked.
    public static bool Press(string name)
    {
        Button b = GameObject.Find(name)?.GetComponent<Button>();
        // Only the enabled flag of the nearest Canvas above the button is read. A button that is
        // not found or cannot be clicked is only reported.
        bool can = b != null && b.interactable && b.gameObject.GetComponentInParent<Canvas>().enabled;
        if (can) b.onClick();
        else Host.Report("click " + name + ": nothing happens");
        return can;
    }

    /// <summary>
    /// Host.Frame clears Input.touches at its end, so the touches given here last exactly one
    /// frame.
    /// </summary>
    public static void Touch(params Touch[] touches)
    {
        Input.touches = touches;
        Host.Frame();
    }

    static Touch Finger(TouchPhase phase, float x, float y, float dx = 0, float dy = 0) =>
        new Touch { phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy) };

    /// <summary>
    /// ThrowBall acts on a single Began touch while balls are out and timeScale is 1.
    /// </summary>
    public static void Tap(float x, float y) => Touch(Finger(TouchPhase.Began, x, y));

    /// <summary>
    /// The drag spends two frames. For example, dx = 100 and dy = -50 gives a Began touch at (640,
    /// 360), then a Moved touch at (740, 310) with delta (100, -50).
    /// </summary>
    public static void Drag(float dx, float dy)
    {
        Tap(640, 360);
        Touch(Finger(TouchPhase.Moved, 640 + dx, 360 + dy, dx, dy));
    }

    /// <summary>
    /// The fingers start 200 apart. A spread of 100 moves them to 490 and 790, which is 300 apart.
    /// A negative spread brings them closer.
    /// </summary>
    public static void Pinch(float spread)
    {
        Touch(Finger(TouchPhase.Began, 540, 360), Finger(TouchPhase.Began, 740, 360));
        Touch(Finger(TouchPhase.Moved, 540 - spread / 2, 360), Finger(TouchPhase.Moved, 740 + spread / 2, 360));
    }

    public static void Key(string key)
    {
        // Like touches, the key is cleared at the end of the frame, so it counts for one frame
        // only.
        Input.keyDown = key;
        Host.Frame();
    }

    // The engine's physics is not rebuilt: the player says what hits what.
    public static void Hit(string a, string b, float speed)
    {
        // The second object is the first transform named b that is not a, so two objects with the
        // same name can hit each other. If none matches, First throws InvalidOperationException.
        // If a is missing, the null leads to a NullReferenceException. The start catches both.
        GameObject ga = GameObject.Find(a), gb = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == b && t.gameObject != ga).gameObject;
        // Each side gets the other as gameObject, with opposite velocities along y. For example,
        // speed 5 gives a (0, 5, 0) and b (0, -5, 0). Objects with no handler are passed over.
        ga.SendMessage("OnCollisionEnter", new Collision { gameObject = gb, relativeVelocity = new Vector3(0, speed, 0) }, SendMessageOptions.DontRequireReceiver);
        gb.SendMessage("OnCollisionEnter", new Collision { gameObject = ga, relativeVelocity = new Vector3(0, -speed, 0) }, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The trigger object gets OnTriggerEnter with a's Collider, as it would when a enters it.
    /// </summary>
    public static void Enter(string a, string trigger) =>
        GameObject.Find(trigger).SendMessage("OnTriggerEnter", GameObject.Find(a).GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

    // What the screen would show, as text.
    public static string Show()
    {
        GameObject inspect = GameObject.Find("Inspect Camera");
        var s = new StringBuilder($"timeScale {Time.timeScale}; main camera at {GameObject.FindWithTag("MainCamera").transform.position}; inspect camera "
            + (inspect == null ? "off" : "at " + inspect.transform.position) + "; music " + (GameObject.Find("EventSystem").GetComponent<AudioSource>().enabled ? "on" : "off")
            + "; quality " + QualitySettings.GetQualityLevel() + "\n");
        // Only enabled canvases are listed.
        foreach (Canvas c in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.enabled))
        {
            s.AppendLine("[" + c.name + "]");
            // Texts show their text, images show their sprite name only when they have a sprite,
            // and buttons that cannot be clicked are marked "off".
            foreach (Component e in c.GetComponentsInChildren<Component>())
                if (e is Text t) s.AppendLine($"  {t.name}: \"{t.text}\"");
                else if (e is Image i && i.sprite != null) s.AppendLine($"  {i.name}: <{i.sprite.name}>");
                else if (e is Button b) s.AppendLine($"  ({b.name})" + (b.interactable ? "" : " off"));
        }
        GameObject level = GameObject.FindWithTag("Levels");
        if (level != null)
            s.AppendLine(level.name + ": " + string.Join(", ", level.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name
                + (t.GetComponent<Renderer>() is Renderer r ? " " + r.material.color : "") + (t.GetComponent<Light>() is Light l ? " " + l.color : "")
                + string.Concat(t.gameObject.GetComponents<HingeJoint>().Select(h => " hinge " + h.spring.targetPosition)))));
        // Balls are counted by their "Ball" tag.
        s.AppendLine("balls in play: " + GameObject.FindGameObjectsWithTag("Ball").Length);
        return s.ToString();
    }
}
