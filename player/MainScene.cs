using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.Examples;

/// <summary>
/// Builds the main scene as the engine would load it from its scene file: each object with its
/// components and the fields the scene sets. UI objects sit on canvases whose units are screen
/// pixels from the lower-left corner; the frame and dragger live in world units. Art is blank.
/// </summary>
public static class MainScene
{
    public const int BUILD_INDEX = 1;

    /// <summary>
    /// Every UI object goes through here, and the defaults give a 100 by 40 box at the parent's
    /// origin. The x and y values set anchoredPosition, so they are offsets in the parent's units:
    /// canvas pixels under a canvas, world units under the frame.
    /// </summary>
    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 40, bool active = true)
    {
        // The cast two lines down needs this object's transform to be a RectTransform; if it is
        // any other kind, that cast throws InvalidCastException.
        var go = new GameObject(name, true);
        // Passing false keeps the local values, so the position and size set next are taken in the
        // parent's space rather than being adjusted to keep a world position. Objects with no
        // parent are roots.
        if (parent != null) go.transform.SetParent(parent, false);
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        // The active flag is applied before the caller adds any components, so hidden panels such
        // as LoginScreen or EndScreen start out inactive along with everything later attached to
        // them.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Gives only a name and a size, with no parent or position. The callers put the result, or a
    /// component on it, into a prefab field of another component.
    /// </summary>
    static GameObject Prefab(string name, float w = 100, float h = 40)
    {
        var go = GameObject.CreatePrefab(name);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    /// <summary>
    /// Every label is 200 by 30 whatever its text holds. Many texts are keys such as ID_HELP and
    /// are passed through exactly as written.
    /// </summary>
    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, bool active = true)
    {
        var label = Obj(name, parent, x, y, 200, 30, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 40, bool active = true)
    {
        return Obj(name, parent, x, y, w, h, active).AddComponent<Image>();
    }

    /// <summary>A button with its label, its scene listener, and analytics tracking.</summary>
    static Button Btn(string name, Transform parent, string label, UnityEngine.Object target = null, string method = null, object argument = null, float x = 0, float y = 0)
    {
        // Each button is 160 by 40 and carries an Image. When a label is given, a child Text named
        // NAME plus "Text" holds it. A null target adds no listener here; such callers wire the
        // button afterwards with On, or leave it to code that runs later.
        var go = Obj(name, parent, x, y, 160, 40);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (label != null) Label(name + "Text", go.transform, label);
        // The listener stores the target, the method name and a single argument. Each later On
        // call on the same button adds another listener after this one.
        if (target != null) button.onClick.AddPersistentListener(target, method, argument);
        go.AddComponent<ObjectTracking>();
        return button;
    }

    /// <summary>
    /// Used when a button needs a second listener, or when its target is only created after the
    /// button.
    /// </summary>
    static void On(Button button, UnityEngine.Object target, string method, object argument = null)
    {
        button.onClick.AddPersistentListener(target, method, argument);
    }

    /// <summary>Sets a field the scene sets, private [SerializeField] ones included.</summary>
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a misspelled name, and SetValue then throws
        // NullReferenceException. With these flags, private fields declared in a base class are
        // not found. A value whose type does not fit the field throws ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>A canvas in screen pixels: its world origin is the screen's lower-left corner.</summary>
    static GameObject Canvas(string name, string tag = "Untagged")
    {
        // 1280 by 720 canvas pixels at a scale of 1/72 cover about 17.8 by 10 world units, so
        // -640/72 and -5 are half that width and height. Worked through: a child at pixel (640,
        // 360) lands at world (-640/72 + 640/72, -5 + 360/72) = (0, 0), the screen's centre.
        var go = Obj(name, null, -640f / 72, -5, 1280, 720);
        go.tag = tag;
        // This scale turns each canvas pixel into 1/72 of a world unit, which is what the offsets
        // on the line above assume. Changing either value means changing the other as well.
        go.transform.localScale = Vector3.one / 72;
        go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>();
        go.AddComponent<ScaleModeCheck>();
        go.AddComponent<GraphicRaycaster>();
        go.AddComponent<InitializeGUIText>();
        return go;
    }

    static InputField Field(string name, Transform parent, float y)
    {
        // The field is 200 by 40, centred horizontally at the height given. Its displayed text is
        // a child Text named NAME plus "Text" that starts out empty.
        var go = Obj(name, parent, 0, y, 200, 40);
        var field = go.AddComponent<InputField>();
        field.textComponent = Label(name + "Text", go.transform, "");
        return field;
    }

    public static void Build()
    {
        // The MainCamera tag is what Camera.main looks up. Commands.Show uses that camera to turn
        // the dragger's world position into screen pixels.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // Setting z to -10 puts the camera in front of the frame and the canvases, which all lie
        // at z = 0.
        camera.transform.position = new Vector3(0, 0, -10);

        // The game's singletons.
        var game = new GameObject("QuantumMoves");
        game.AddComponent<QuantumMoves>();
        game.AddComponent<MainThread>();
        var mainLoop = game.AddComponent<MainLoop>();
        // Every LevelConfig asset under the Levels resource folder is loaded once here and handed
        // to the LevelManager as its level list.
        game.AddComponent<LevelManager>().levels = Resources.LoadAll<LevelConfig>("Levels");
        game.AddComponent<ParseManager>().gameId = "quantum-moves";
        var highscore = game.AddComponent<ParseHighscore>();
        // Only the exact strings "1" or "true" turn sockets on. An unset variable gives null, and
        // "TRUE", "yes" and any other value all leave the socket off.
        string socket = Environment.GetEnvironmentVariable("SOCKET_ENABLED");
        game.AddComponent<SocketController>().socketEnabled = socket == "1" || socket == "true";
        game.AddComponent<GUINavigation>();
        new GameObject("InputCheats").AddComponent<InputCheats>();

        var logo = Obj("Logo", null);
        // The logo's Canvas component starts disabled, so its label is not drawn until something
        // turns that component back on.
        logo.AddComponent<Canvas>().enabled = false;
        logo.AddComponent<CanvasGroup>();
        logo.AddComponent<AuLogoScreen>();
        Label("LogoText", logo.transform, "Quantum Moves");

        // The frame, in world units.
        var draggerCanvas = new GameObject("DraggerCanvas") { tag = "DraggerCanvas" };
        // Frame is a child of DraggerCanvas, and everything on the frame side, including the
        // dragger, fidelity bars and drag targets, is built under it in world units.
        var frameObject = new GameObject("Frame");
        frameObject.transform.SetParent(draggerCanvas.transform, false);
        var frame = frameObject.AddComponent<QMFrame>();
        // qFrame and qFramePassive are built the same way by QFrameObject. Only qFrame gets the
        // Drawer, the line renderers, the target and the drag targets.
        frame.qFrame = QFrameObject("QFrame", frameObject.transform);
        frame.qFramePassive = QFrameObject("QFramePassive", frameObject.transform);
        // The Drawer's two line renderers are created at the root and then reparented under
        // qFrame. Because the parenting passes false, their local transforms stay at the default
        // values.
        var drawer = frame.drawer = frame.qFrame.gameObject.AddComponent<Drawer>();
        drawer.potentialLine = new GameObject("PotentialLine").AddComponent<LineRenderer>();
        drawer.waveLine = new GameObject("WaveLine").AddComponent<LineRenderer>();
        drawer.potentialLine.transform.SetParent(frame.qFrame.transform, false);
        drawer.waveLine.transform.SetParent(frame.qFrame.transform, false);
        // The target area sits under qFrame, so it takes on qFrame's 12 by 7 scale and its offset.
        var target = new GameObject("Target");
        target.transform.SetParent(frame.qFrame.transform, false);
        target.AddComponent<ParticleSystem>();
        target.AddComponent<MovesTarget>();
        frame.targetArea = target;

        // The dragger and all its parts are 1 by 1 world units. Its hints sit one unit above the
        // handle, at offset (0, 1).
        var draggerObject = Obj("Dragger", frameObject.transform, 0, 0, 1, 1);
        draggerObject.tag = "Dragger";
        var dragger = frame.dragger = draggerObject.AddComponent<QMDragger>();
        dragger.graphicRaycaster = draggerObject.AddComponent<GraphicRaycaster>();
        // The handle is the transform Commands.Show reports. Moving it moves the centre image, the
        // circle animator and both hints, because they are all its children.
        dragger.dragger = Obj("DraggerHandle", draggerObject.transform, 0, 0, 1, 1).transform;
        dragger.draggerCenter = Img("DraggerCenter", dragger.dragger, 0, 0, 1, 1).gameObject;
        dragger.circleDragger = Obj("CircleDragger", dragger.dragger, 0, 0, 1, 1).AddComponent<Animator>();
        dragger.releaseHint = Label("ReleaseHint", dragger.dragger, "Release!", 0, 1).gameObject;
        dragger.dragHint = Obj("DragHint", dragger.dragger, 0, 1, 1, 1);
        dragger.dragHintAnim = (RectTransform)Obj("DragHintArrow", dragger.dragHint.transform, 0, 0, 1, 1).transform;
        dragger.dragHintAnim.gameObject.AddComponent<CanvasGroup>();
        // fakeDPI is set to 1 here; no other value for it appears in this scene.
        dragger.fakeDPI = 1;

        // The bars are 12 units wide, the same as the frame's 12-unit scale. They are centred at y
        // = 4, half a unit above the frame's top edge at 3.5.
        var fidelity = frame.dragFidelity = Obj("FidelityBars", frameObject.transform, 0, 4, 12, 0.5f).AddComponent<DragFidelity>();
        fidelity.rightBar = Img("RightBar", fidelity.transform);
        fidelity.leftBar = Img("LeftBar", fidelity.transform);
        fidelity.rightMax = Img("RightMax", fidelity.transform);
        fidelity.leftMax = Img("LeftMax", fidelity.transform);
        // Each call makes a new border prefab, so this bar's border is not shared with anything
        // else in the scene.
        fidelity.barBorderPrefab = BarBorderPrefab();

        // The creator is reparented under qFrame and, with false, keeps its default local
        // transform. The drag-target prefab it spawns from is 1 by 1 unit with an Image that
        // DragTarget uses as its graphic.
        var dragTargets = new GameObject("DragTargets").AddComponent<DragTargetCreator>();
        dragTargets.transform.SetParent(frame.qFrame.transform, false);
        var dragTarget = Prefab("DragTarget", 1, 1);
        dragTarget.AddComponent<Image>();
        dragTargets.dragTargetPrefab = dragTarget.AddComponent<DragTarget>();
        dragTargets.dragTargetPrefab.graphic = dragTarget.GetComponent<Image>();

        // BuildInGameUI receives the highscore component so that it can set that component's
        // leaderboard row prefab.
        BuildInGameUI(highscore);
        BuildMenus(game);
        BuildCompetition();
        BuildAds();
    }

    /// <summary>
    /// Both frames are placed here in world space, with world units as their size.
    /// </summary>
    static QFrame QFrameObject(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // The world position and scale set the frame's placement directly, since every parent
        // above it has a default transform. Local (x, y) maps to world (-6 + 12x, -3.5 + 7y), so
        // local (0.5, 0.5) is world (0, 0) and local (1, 1) is world (6, 3.5).
        go.transform.position = new Vector3(-6, -3.5f, 0);
        go.transform.localScale = new Vector3(12, 7, 1);
        var frame = go.AddComponent<QFrame>();
        // Every frame starts with this fixed level string.
        frame.levelString = "Move This";
        return frame;
    }

    /// <summary>
    /// The prefab is given two bars, two particle systems, two star images and two dummy
    /// transforms, one of each per side, plus the two colours.
    /// </summary>
    static BarBorderController BarBorderPrefab()
    {
        var go = Prefab("BarBorder");
        var border = go.AddComponent<BarBorderController>();
        border.leftBar = Img("LeftBorder", go.transform);
        border.rightBar = Img("RightBorder", go.transform);
        border.leftParticle = Obj("LeftParticle", go.transform).AddComponent<ParticleSystem>();
        border.righParticle = Obj("RightParticle", go.transform).AddComponent<ParticleSystem>();
        border.unlockStarsLeft = Img("UnlockStarsLeft", go.transform);
        border.unlockStarsRight = Img("UnlockStarsRight", go.transform);
        border.unlockStarsLeftDummy = Obj("UnlockStarsLeftDummy", go.transform).transform;
        border.unlockStarsRightDummy = Obj("UnlockStarsRightDummy", go.transform).transform;
        border.neutralColor = Color.white;
        // The achieved colour is full red, 0.8 green and no blue, set against plain white for the
        // neutral colour.
        border.achievedColor = new Color(1, 0.8f, 0);
        return border;
    }

    static void BuildInGameUI(ParseHighscore highscore)
    {
        // Only this canvas is tagged UICanvas. Every other canvas keeps the default Untagged.
        var ui = Canvas("UICanvas", "UICanvas");
        var logo = Label("InGameLogo", ui.transform, "Quantum Moves", 640, 700);
        logo.gameObject.tag = "InGameLogo";

        // InGameGUI fills the whole screen with its centre at pixel (640, 360), so its children's
        // offsets count from the screen centre. For example, (0, 300) is 660 pixels up from the
        // bottom.
        var guiObject = Obj("InGameGUI", ui.transform, 640, 360, 1280, 720);
        var gui = guiObject.AddComponent<InGameGUI>();
        var help = guiObject.AddComponent<HelpBox>();
        gui.fidelityBar = Img("FidelityBar", guiObject.transform, 0, 300, 600, 20);
        gui.timerText = Label("Timer", guiObject.transform, "", -500, 300);
        gui.starContainer = Obj("StarContainer", guiObject.transform, 0, 300, 600, 20).transform;
        var star = Prefab("FidelityStar", 20, 20);
        star.AddComponent<Image>();
        gui.starPrefab = star.AddComponent<FidelityBarStarBehaviour>();
        gui.percentageFidelity = Label("FidelityPercent", guiObject.transform, "", 500, 300);
        gui.levelInfo = (RectTransform)Obj("LevelInfo", guiObject.transform, 0, 20, 400, 60).transform;
        gui.levelNumber = Label("LevelNumber", gui.levelInfo, "", -150);
        gui.levelName = Label("LevelName", gui.levelInfo, "", 50);
        gui.helpBoxText = Label("HelpBoxText", guiObject.transform, "", 0, -300);
        gui.animationHand = Obj("AnimationHand", guiObject.transform);
        // The same ShowHelpBox method is wired with true on this button and false on HelpClose.
        // Likewise, ChangeAnimation gets true on HelpNext and false on HelpPrevious.
        var helpButton = Btn("HelpButton", guiObject.transform, "ID_HELP", help, "ShowHelpBox", true, -16, 130);
        gui.helpButton = help.helpButton = (RectTransform)helpButton.transform;
        help.helpBox = (RectTransform)Obj("HelpBoxPanel", guiObject.transform, -500, 130, 500, 300).transform;
        // A scale of zero gives the help panel no visible size, and it stays that way until
        // something changes its localScale.
        help.helpBox.localScale = Vector3.zero;
        help.tutorialAnimation = Obj("TutorialAnimation", help.helpBox).AddComponent<Animator>();
        help.parentDots = Obj("HelpDots", help.helpBox, 0, -120, 200, 20);
        var dot = Prefab("HelpDot", 10, 10);
        // The help dot prefab's colour has alpha 0.
        dot.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        help.activeBackground = dot;
        Btn("HelpNext", help.helpBox, "ID_NEXT", help, "ChangeAnimation", true, 150, -120);
        Btn("HelpPrevious", help.helpBox, "ID_PREVIOUS", help, "ChangeAnimation", false, -150, -120);
        Btn("HelpClose", help.helpBox, "ID_CLOSE", help, "ShowHelpBox", false, 200, 120);

        // The data console is its own dataConsoleText object, and its status line and three text
        // lines are children of it.
        var console = Obj("DataConsole", ui.transform, 1100, 100, 300, 150).AddComponent<DataConsole>();
        console.dataConsoleText = console.gameObject;
        console.dataStatus = Label("DataStatus", console.transform, "", 0, 60);
        // With i running 0, 1 and 2, the lines sit at y = 20, -20 and -60, stacked below the
        // status label at 60.
        console.textfieldsParentContainer = Enumerable.Range(0, 3).Select(i => Label("DataLine" + i, console.transform, "", 0, 20 - 40 * i)).ToArray();

        // The graph is given a blank Texture as its line texture.
        Obj("XMeanGraph", ui.transform, 150, 100, 200, 100).AddComponent<XMeanGraph>().lineTexture = new Texture();

        // The in-game menu: the drop menu slides down from the top band of the screen.
        var menuObject = Obj("InGameMenu", ui.transform, 640, 620, 1280, 200);
        // The menu's band is centred 620 pixels up. The nav menu at offset 40 puts its centre at
        // 660, near the screen's top edge at 720.
        var menu = menuObject.AddComponent<IngameMenuController>();
        menu.navMenu = (RectTransform)Obj("NavMenu", menuObject.transform, 0, 40, 1280, 80).transform;
        // The drop menu's centre is 620 + 400 = 1020 pixels up. Being 600 pixels tall, it spans
        // 720 to 1320, which starts exactly at the screen's top edge and lies entirely above it.
        menu.dropMenu = (RectTransform)Obj("DropMenu", menuObject.transform, 0, 400, 1280, 600).transform;
        menu.topButton = Btn("MenuUpButton", menu.navMenu, "^", menu, "ButtonCall", true, 600, 0);
        menu.bottomButton = Btn("MenuDownButton", menu.navMenu, "v", menu, "ButtonCall", false, 600, -40);
        // These buttons call IngameMenuController methods with no argument. Home and LearnMore are
        // wired but are not stored in any field.
        menu.retryButton = Btn("PlayAgainButton", menu.navMenu, "ID_PLAY_AGAIN", menu, "PlayAgain", null, 0, 0);
        menu.previousButton = Btn("PreviousLevelButton", menu.navMenu, "ID_PREVIOUS", menu, "PreviousLevel", null, -200, 0);
        menu.nextButton = Btn("NextLevelButton", menu.navMenu, "ID_NEXT", menu, "NextLevel", null, 200, 0);
        menu.nextButton.gameObject.AddComponent<Animator>();
        Btn("HomeButton", menu.navMenu, "ID_HOME", menu, "Home", null, -400, 0);
        Btn("LearnMoreButton", menu.navMenu, "ID_LEARN_MORE", menu, "LearnMore", null, 400, 0);
        menu.tutorialInfo = Obj("TutorialInfo", menu.dropMenu, 0, 0, 400, 200, false);
        menu.tutorialInfoTitle = Label("TutorialInfoTitle", menu.tutorialInfo.transform, "");
        menu.tutorialInfoText = Label("TutorialInfoText", menu.tutorialInfo.transform, "", 0, -40);
        // The hint button is built active, since Obj's default is active, and then switched off by
        // the next line.
        menu.showHintButton = Btn("ShowHintButton", menu.dropMenu, "ID_HELP", menu, "HideTutorialBoxes", null, 0, -250).gameObject;
        menu.showHintButton.SetActive(false);
        menu.toggleDismissHelp = Obj("ToggleDismissHelp", menu.dropMenu, 0, -280);
        menu.funFactText = Label("FunFact", menu.dropMenu, "", 0, -220);
        menu.tutorialConclusion = Label("TutorialConclusion", menu.dropMenu, "ID_TUTORIAL_DONE", 0, 0, false).gameObject;
        menu.star1 = Img("Star1", menu.dropMenu, -60, 200, 40, 40);
        menu.star2 = Img("Star2", menu.dropMenu, 0, 200, 40, 40);
        menu.star3 = Img("Star3", menu.dropMenu, 60, 200, 40, 40);
        menu.endScreen = Obj("EndScreen", ui.transform, 640, 360, 800, 400, false);
        menu.endScreenInfo = Label("EndScreenInfo", menu.endScreen.transform, "ID_END_SCREEN");
        // The button has no label of its own. Its listener calls SetActive(false) on the end
        // screen, so clicking it hides that screen. endScreenButton is then given the Text added
        // on the next line, not the Button.
        var endButton = Btn("EndScreenButton", menu.endScreen.transform, null, menu.endScreen, "SetActive", false, 0, -100);
        menu.endScreenButton = Label("EndScreenButtonText", endButton.transform, "ID_OK");

        // The score screen is a child of the drop menu, so it moves along with that menu.
        var scoreObject = Obj("ScoreScreen", menu.dropMenu, 0, 0, 800, 400);
        var score = menu.qmScoreScreen = scoreObject.AddComponent<QMScoreScreen>();
        Label("ScoreTitle", scoreObject.transform, "ID_SCORE", -300, 150);
        score.scoreText = Label("ScoreText", scoreObject.transform, "", -300, 120);
        score.timeText = Label("TimeText", scoreObject.transform, "", -300, 80);
        score.fidelityText = Label("FidelityText", scoreObject.transform, "", -300, 40);
        score.timeScore = Label("TimeScore", scoreObject.transform, "", -100, 80);
        score.fidelityScore = Label("FidelityScore", scoreObject.transform, "", -100, 40);
        score.highscoreTransform = Obj("Leaderboard", scoreObject.transform, 250, 0, 300, 300).transform;
        score.login = Btn("LoginHighscoreButton", scoreObject.transform, "ID_LOGIN_HIGHSCORE", score, "LoginHighscore", null, 250, -170).gameObject;
        score.newHighscore = Label("NewHighscore", scoreObject.transform, "ID_NEW_HIGHSCORE", -300, 180, false).gameObject;
        // Leaderboard rows come from a prefab that is built separately, below.
        highscore.entryPrefab = LeaderboardRowPrefab();

        // The prompt shows at anchored (0, 0): its holder is the screen's middle.
        var promptObject = Obj("LoginPrompt", Obj("LoginPromptHolder", ui.transform, 640, 360, 0, 0).transform, 0, 500, 600, 200);
        // The holder at pixel (640, 360) has zero size, so the prompt at offset (0, 500) starts at
        // 860 pixels up, above the 720-pixel screen.
        var prompt = promptObject.AddComponent<LoginPrompt>();
        // The dimmed background covers the whole screen, but it starts inactive and fully
        // transparent.
        prompt.dimmedBackground = Img("DimmedBackground", ui.transform, 640, 360, 1280, 720, false);
        prompt.dimmedBackground.color = new Color(0, 0, 0, 0);
        Label("LoginPromptText", promptObject.transform, "ID_LOGIN_PROMPT", 0, 40);
        Btn("PromptLoginButton", promptObject.transform, "ID_LOGIN", prompt, "OpenLogin", null, -100, -40);
        var dismiss = Btn("PromptDismissButton", promptObject.transform, "ID_DISMISS", prompt, "DismissLogin", null, 100, -40);
        // Dismiss ends up with two listeners: first DismissLogin, then SlidePrompt with the
        // argument 1.
        On(dismiss, prompt, "SlidePrompt", 1);
    }

    /// <summary>
    /// Each row has a background image with rank, name and score texts placed at x = -120, 0 and
    /// 120.
    /// </summary>
    static ParseHighscoreEntry LeaderboardRowPrefab()
    {
        var row = Prefab("LeaderboardRow", 300, 30);
        var entry = row.AddComponent<ParseHighscoreEntry>();
        entry.background = row.AddComponent<Image>();
        entry.rankText = Label("Rank", row.transform, "", -120);
        entry.nameText = Label("Name", row.transform, "", 0);
        entry.scoreText = Label("Score", row.transform, "", 120);
        var truncater = entry.nameText.gameObject.AddComponent<NameTruncater>();
        truncater.namefield = entry.nameText;
        // NameTruncater is given the name text and a length of 10.
        truncater.textLength = 10;
        return entry;
    }

    static void BuildMenus(GameObject game)
    {
        // Menus fills the canvas from its centre, and every panel below is full-screen and centred
        // on it.
        var canvas = Canvas("MenuCanvas");
        var menusObject = Obj("Menus", canvas.transform, 640, 360, 1280, 720);
        var menus = menusObject.AddComponent<MainMenuBehaviour>();
        var toggle = menusObject.AddComponent<ButtonToggle>();
        menus.panelBackground = Img("PanelBackground", menusObject.transform, 0, 0, 1280, 720);
        // MoreMenu starts inactive. The tracks, science and credits panels are built under its
        // Panels child, each also inactive.
        menus.moreMenu = Obj("MoreMenu", menusObject.transform, 0, 0, 1280, 720, false).AddComponent<MoreMenuController>();
        menus.panels = (RectTransform)Obj("Panels", menus.moreMenu.transform, 0, 0, 1280, 720).transform;
        menus.main = Obj("MainMenu", menusObject.transform, 0, 0, 1280, 720);
        menus.tracks = Obj("TracksPanel", menus.panels, 0, 0, 1280, 600, false);
        menus.science = Obj("SciencePanel", menus.panels, 0, 0, 1280, 600, false);
        var credits = Obj("CreditsPanel", menus.panels, 0, 0, 1280, 600, false);
        // The decoration carries a rotator component from the anti-cheat library's examples
        // namespace.
        Obj("Decoration", menusObject.transform, 500, 250, 50, 50).AddComponent<ActRotatorExample>();

        // The main menu.
        var main = menus.main.transform;
        // Play gets two listeners: first SetPreviousB with the main menu, then ToggleActive with
        // the tracks panel.
        var play = Btn("PlayButton", main, "ID_PLAY", menus, "SetPreviousB", menus.main, 0, 100);
        On(play, toggle, "ToggleActive", menus.tracks);
        Btn("ContinueButton", main, "ID_CONTINUE", menus, "Continue", null, 0, 50);
        // Science gets its first listener here. Its other two are added further down, once
        // ScienceScreenController exists, which gives them in order SetPreviousB on the menu
        // behaviour, SetPreviousB on the science screens, then ToggleActive for the science panel.
        var science = Btn("ScienceButton", main, "ID_SCIENCE", menus, "SetPreviousB", menus.main, 0, 0);
        var creditsButton = Btn("CreditsButton", main, "ID_CREDITS", menus, "SetPreviousB", menus.main, 0, -50);
        On(creditsButton, toggle, "ToggleActive", credits);
        Btn("VisitOnlineButton", main, "ID_VISIT_ONLINE", menus, "VisitOnline", null, 0, -100);
        Btn("ClearProgressButton", main, "ID_CLEAR_PROGRESS", menus, "ClearProgress", null, 0, -150);
        // The login button and, at the end of BuildMenus, the logout button both sit at (400,
        // 300). The logout button can only be made once LoginManager exists.
        menus.menuButtons = new MainMenuBehaviour.MenuButtons
        {
            loginButton = Btn("LoginButton", main, "ID_LOGIN", menus, "OpenLogin", null, 400, 300),
            Quit = Btn("QuitButton", main, "ID_QUIT", menus, "Quit", null, 0, -200),
        };
        // ExitButton has ID_QUIT as its label, the same as QuitButton. Since no target is passed,
        // its only listener is the QuitButton component wired on the next line.
        var exit = Btn("ExitButton", main, "ID_QUIT", null, null, null, -400, 300);
        On(exit, exit.gameObject.AddComponent<QuitButton>(), "Quit");
        // The release check owns a hidden panel holding one button that calls SkipToBringHomeWater
        // on the menu behaviour.
        var release = Obj("ReleaseCheck", main).AddComponent<Temporary_ReleaseCheck>();
        release.bringHomeWaterPanel = Obj("BringHomeWaterPanel", main, 300, -100, 300, 100, false);
        Btn("BringHomeWaterButton", release.bringHomeWaterPanel.transform, "ID_BRING_HOME_WATER", menus, "SkipToBringHomeWater");

        var newsObject = Obj("NewsBox", main, -400, -200, 400, 200);
        var news = newsObject.AddComponent<NewsBoxBehaviour>();
        var newsBox = newsObject.AddComponent<NewsBox>();
        news.contentCanvas = newsObject.AddComponent<CanvasGroup>();
        news.titleText = newsBox.newsTitle = Label("NewsTitle", newsObject.transform, "", 0, 60);
        news.contentText = newsBox.newsFullText = Label("NewsContent", newsObject.transform, "", 0, 0);
        Btn("NewsContentButton", newsObject.transform, null, news, "ClickContent", null, 0, 0);
        news.nextButton = Btn("NewsNext", newsObject.transform, ">", news, "Next", null, 180, 0);
        news.prevButton = Btn("NewsPrevious", newsObject.transform, "<", news, "Previous", null, -180, 0);

        var competition = Obj("CompetitionButtonHolder", main, 400, 200).AddComponent<CompetitionButton>();
        // competeMenuButton is set through reflection, and its button gets no listener in this
        // scene.
        Set(competition, "competeMenuButton", Btn("CompeteButton", competition.transform, "ID_COMPETE"));

        // The panels behind the main menu, with their tabs.
        var moreMenu = menus.moreMenu;
        // Each tab toggles its own panel. The array order of tracks, science, credits is the same
        // in toggleButtonsArray and in moreMenu.panels, and each tab is paired there with the
        // panel it toggles.
        var tracksTab = Btn("TracksTab", moreMenu.transform, "ID_LEVELS", toggle, "ToggleActive", menus.tracks, -200, 320);
        var scienceTab = Btn("ScienceTab", moreMenu.transform, "ID_SCIENCE", toggle, "ToggleActive", menus.science, 0, 320);
        var creditsTab = Btn("CreditsTab", moreMenu.transform, "ID_CREDITS", toggle, "ToggleActive", credits, 200, 320);
        Btn("BackButton", moreMenu.transform, "ID_BACK", menus, "Back", null, -500, 320);
        toggle.toggleButtonsArray = new[] { tracksTab, scienceTab, creditsTab };
        moreMenu.panels = new[]
        {
            new MoreMenuController.MorePanel { button = tracksTab, panel = menus.tracks },
            new MoreMenuController.MorePanel { button = scienceTab, panel = menus.science },
            new MoreMenuController.MorePanel { button = creditsTab, panel = credits },
        };

        // TrackListWriter is given its own level entry prefab, built by LevelEntryPrefab.
        var trackList = menus.trackList = Obj("TrackList", menus.tracks.transform, 0, 0, 1000, 500).AddComponent<TrackListWriter>();
        trackList.levelGridEntryPrefab = LevelEntryPrefab();

        var scienceScreens = Obj("ScienceScreens", menus.science.transform, 0, 0, 1000, 400).AddComponent<ScienceScreenController>();
        scienceScreens.screens = Obj("Screens", scienceScreens.transform, 0, 0, 1000, 400).transform;
        // For i from 1 to 3 this makes labels ScienceScreen1 to ScienceScreen3, holding the keys
        // ID_SCIENCE_1 to ID_SCIENCE_3. All three are stacked at the centre of Screens.
        for (int i = 1; i <= 3; i++)
            Label("ScienceScreen" + i, scienceScreens.screens, "ID_SCIENCE_" + i);
        scienceScreens.next = Btn("ScienceNext", scienceScreens.transform, "ID_NEXT", scienceScreens, "Next", null, 300, -250);
        scienceScreens.previous = Btn("SciencePrevious", scienceScreens.transform, "ID_PREVIOUS", scienceScreens, "Previous", null, -300, -250);
        Btn("ScienceClose", scienceScreens.transform, "ID_CLOSE", scienceScreens, "CloseScience", null, 450, 250);
        // These are added here, after scienceScreens exists. The science tab's call runs after its
        // ToggleActive listener.
        On(science, scienceScreens, "SetPreviousB", menus.main);
        On(scienceTab, scienceScreens, "SetPreviousB", menus.main);
        On(science, toggle, "ToggleActive", menus.science);

        var creditsWriter = Obj("CreditList", credits.transform, 0, 0, 800, 500).AddComponent<CreditsWriter>();
        var entry = Prefab("CreditEntry", 600, 60);
        creditsWriter.creditEntry = entry.AddComponent<CreditEntryBehaviour>();
        creditsWriter.creditEntry.nameElement = Label("CreditName", entry.transform, "", 0, 15);
        creditsWriter.creditEntry.functionElement = Label("CreditFunction", entry.transform, "", 0, -15);
        // Each key becomes one entry whose function key is the name with _FUNCTION added, so
        // CREDIT_GAME_TEAM pairs with CREDIT_GAME_TEAM_FUNCTION.
        creditsWriter.entries = new[] { "CREDIT_GAME_TEAM", "CREDIT_SCIENCE_TEAM", "CREDIT_PLAYERS" }
            .Select(key => new CreditsWriter.CreditEntry { name = key, function = key + "_FUNCTION" }).ToArray();
        // The closing entry is a separate prefab with an Image, a CreditClicker and a label.
        var end = creditsWriter.endEntry = Prefab("CreditsEnd", 600, 60);
        end.AddComponent<Image>();
        end.AddComponent<CreditClicker>();
        Label("CreditsEndText", end.transform, "Quantum Moves");

        // The login screen.
        var loginObject = Obj("LoginManager", canvas.transform, 640, 360, 600, 400);
        // LoginManager and FacebookLogin share one object. The login screen, the alert and the
        // loader start inactive.
        var login = loginObject.AddComponent<LoginManager>();
        var facebook = loginObject.AddComponent<FacebookLogin>();
        var screen = Obj("LoginScreen", loginObject.transform, 0, 0, 600, 400, false);
        var alert = Obj("AlertScreen", loginObject.transform, 0, 0, 400, 200, false);
        login.guiElements = new LoginManager.GUIElements
        {
            loginScreen = screen,
            alertScreen = alert,
            alertText = Label("AlertText", alert.transform, "", 0, 40),
            username = Field("UsernameField", screen.transform, 100),
            password = Field("PasswordField", screen.transform, 50),
            loader = Obj("LoginLoader", loginObject.transform, 0, 0, 50, 50, false),
        };
        Label("UsernameLabel", screen.transform, "ID_USERNAME", -200, 100);
        Label("PasswordLabel", screen.transform, "ID_PASSWORD", -200, 50);
        var submit = Btn("LoginSubmit", screen.transform, "ID_LOGIN", login, "Login", null, 0, 0);
        // This component is given the submit button as its target. The alert further down gets its
        // OK button the same way.
        screen.AddComponent<OnSubmitSAHBehaviour>().target = submit;
        Btn("LoginClose", screen.transform, "ID_CLOSE", login, "CloseLogin", null, 250, 170);
        facebook.orText = Label("OrText", screen.transform, "ID_OR", 0, -50);
        facebook.fbButton = Btn("FacebookButton", screen.transform, "ID_FACEBOOK", facebook, "Login", null, 0, -100);
        // The Facebook button is wired to FacebookLogin.Login but starts non-interactable.
        facebook.fbButton.interactable = false;
        var alertOk = Btn("AlertOk", alert.transform, "ID_OK", login, "CloseAlert", null, 0, -50);
        alert.AddComponent<OnSubmitSAHBehaviour>().target = alertOk;
        menus.menuButtons.logoutButton = Btn("LogoutButton", main, "ID_LOGOUT", login, "Logout", null, 400, 300);
    }

    /// <summary>
    /// Each entry is a 200 by 100 button that calls LoadLevel on its own LevelGridEntryBehaviour
    /// with no argument.
    /// </summary>
    static LevelGridEntryBehaviour LevelEntryPrefab()
    {
        var go = Prefab("LevelEntry", 200, 100);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        go.AddComponent<ObjectTracking>();
        var entry = go.AddComponent<LevelGridEntryBehaviour>();
        button.onClick.AddPersistentListener(entry, "LoadLevel");
        entry.levelNumber = Label("LevelNumber", go.transform, "", -60, 20);
        entry.levelName = Label("LevelName", go.transform, "", 20, 20);
        entry.starContainer = Obj("Stars", go.transform, 0, -20, 120, 30).transform;
        // With i running 0, 1 and 2, the stars Star1 to Star3 sit at x = -40, 0 and 40. The names
        // Star1 to Star3 are also used in the drop menu, so Commands would need NAME#N to pick
        // between them.
        for (int i = 0; i < 3; i++) Img("Star" + (i + 1), entry.starContainer, -40 + 40 * i, 0, 30, 30);
        // The locked graphic is added last and covers the whole 200 by 100 entry.
        entry.lockedGraphic = Img("Locked", go.transform, 0, 0, 200, 100).gameObject;
        return entry;
    }

    static void BuildCompetition()
    {
        // The canvas stays active, but its Canvas component is disabled and its group does not
        // block raycasts, so it neither draws nor catches pointer input until both are changed.
        var canvas = Canvas("CompetitionCanvas");
        canvas.GetComponent<Canvas>().enabled = false;
        var group = canvas.AddComponent<CanvasGroup>();
        group.blocksRaycasts = false;
        var views = canvas.AddComponent<CompetitionViewManager>();
        var menuView = canvas.AddComponent<CompetitionMenuView>();

        var status = Obj("StatusView", canvas.transform, 640, 360, 600, 400).AddComponent<StatusView>();
        var statusPanel = Obj("StatusPanel", status.transform, 0, 0, 600, 400, false);
        status.headertxt = Label("StatusHeader", statusPanel.transform, "", 0, 150);
        status.statustxt = Label("StatusText", statusPanel.transform, "", 0, 50);
        // These two buttons have no label or listener. Their texts are separate Text children, and
        // the buttons themselves reach StatusView only through private fields set by reflection.
        var statusButton = Btn("StatusButton", statusPanel.transform, null, null, null, null, -100, -150);
        var leaveButton = Btn("LeaveButton", statusPanel.transform, null, null, null, null, 100, -150);
        status.statusbuttontext = Label("StatusButtonText", statusButton.transform, "");
        status.leavebuttontext = Label("LeaveButtonText", leaveButton.transform, "");
        Set(status, "statusbutton", statusButton);
        Set(status, "leavebutton", leaveButton);
        Set(status, "view", statusPanel);
        Set(status, "viewmanager", views);

        var join = Obj("JoinView", canvas.transform, 640, 360, 600, 400).AddComponent<JoinView>();
        var joinPanel = Obj("JoinPanel", join.transform, 0, 0, 600, 400, false);
        join.description_txt = Label("CompetitionDescription", joinPanel.transform, "", 0, 150);
        // The pin and nickname fields hand their child Text components to JoinView, not the
        // InputFields themselves.
        Set(join, "pin_txt", Field("PinField", joinPanel.transform, 80).textComponent);
        Set(join, "nick_txt", Field("NicknameField", joinPanel.transform, 30).textComponent);
        Set(join, "sendbutton", Btn("JoinSend", joinPanel.transform, "ID_SEND", null, null, null, 0, -50));
        Set(join, "view", joinPanel);
        // Cancel returns the view manager to the Default view state.
        Btn("JoinCancel", joinPanel.transform, "ID_CLOSE", views, "SetScreens", CompetitionManager.ViewStates.Default, 250, 170);

        Set(views, "status", status);
        Set(views, "join", join);
        Set(views, "loader", Obj("CompetitionLoader", canvas.transform, 640, 360, 50, 50, false));
        Set(views, "CompetitionCanvas", canvas.GetComponent<Canvas>());
        Set(views, "canvasgroup", group);
        Set(menuView, "status", status);
        Set(menuView, "join", join);

        // The manager is created last, after the view manager it gets through reflection is fully
        // set up.
        Set(new GameObject("CompetitionManager").AddComponent<CompetitionManager>(), "viewManager", views);
    }

    static void BuildAds()
    {
        // The whole ads canvas object is deactivated here, unlike the competition canvas, which
        // stays active with only its Canvas component disabled.
        var adsObject = new GameObject("InGameAds");
        var ads = adsObject.AddComponent<InGameAds>();
        var canvas = Canvas("AdsCanvas");
        canvas.SetActive(false);
        ads.adsCanvas = canvas.GetComponent<Canvas>();
        ads.title = Label("AdTitle", canvas.transform, "", 640, 500);
        ads.descriptiveText = Label("AdDescription", canvas.transform, "", 640, 400);
        ads.promoImage = Img("AdImage", canvas.transform, 640, 250, 300, 200);
        Btn("AdDismiss", canvas.transform, "ID_CLOSE", ads, "Dismiss", null, 900, 600);
        Btn("AdOpenLink", canvas.transform, "ID_OK", ads, "OpenLink", null, 640, 100);
        // Each ad has a blank Sprite and three links, one each for Android, iOS and standalone
        // builds.
        ads.ads = new[]
        {
            new InGameAds.GameAd { title = "Quantum Puzzles", description = "Solve puzzles with quantum physics.", image = new Sprite(),
                androidLink = "https://play.example/quantum-puzzles", iOSLink = "https://apps.example/quantum-puzzles", standAloneLink = "https://games.example/quantum-puzzles" },
            new InGameAds.GameAd { title = "Atom Builder", description = "Build atoms from their parts.", image = new Sprite(),
                androidLink = "https://play.example/atom-builder", iOSLink = "https://apps.example/atom-builder", standAloneLink = "https://games.example/atom-builder" },
        };
    }
}
