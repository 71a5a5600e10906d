/*
 * Builds scenes in code by name: Register maps Main, Ads and Demo to builder methods. Each builder
 * creates objects with the Make helpers, adds components and fills their fields and button
 * listeners directly. Every builder first clears fills, the shared list of progress Images that
 * Program's screen command reports. MainScene creates the managers, the nail and coin prefabs, the
 * target with its explosion pieces, and a canvas partly built by Settings and Continue. It then
 * wires a GameManager to these pieces. Initializer builds the consent menu and debug console for
 * both Main and Ads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeautifyEffect;
using cibleManager;
using GameAnalyticsSDK;
using HedgehogTeam.EasyTouch;
using TalroDor;
using TalroDor.Ads;
using TalroDor.Ads.Continue;
using TalroDor.Heyzap;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds each scene in code, the way the engine would load it from its scene file: objects,
    /// components, inspector fields and the buttons' wiring.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Images whose fill amount Program's screen command prints. Fill adds to this list and
        /// each builder clears it first, so only the current scene's bars are listed.
        /// </summary>
        internal static readonly List<Image> fills = new List<Image>();

        public static void Register()
        {
            Engine.Scenes["Main"] = MainScene;
            Engine.Scenes["Ads"] = Ads;
            Engine.Scenes["Demo"] = Demo;
        }

        private static GameObject Make(string name, Transform parent = null, bool ui = false)
        {
            // UI objects get a RectTransform at creation. Parenting with worldPositionStays false
            // keeps the local layout, and a null parent leaves the object at the root.
            GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        private static GameObject Make(string name, Vector3 position, Transform parent = null)
        {
            GameObject go = Make(name, parent);
            // The position is local to the parent, which equals the world position for a root
            // object.
            go.transform.localPosition = position;
            return go;
        }

        private static T Label<T>(string name, Transform parent, string text) where T : Graphic
        {
            // Only TMP_Text and legacy Text receive the text; any other Graphic is created blank.
            T label = Make(name, parent, true).AddComponent<T>();
            (label as TMP_Text)?.SetText(text);
            if (label is Text legacy)
            {
                legacy.text = text;
            }
            return label;
        }

        private static Button MakeButton(string name, Transform parent, string label, UnityAction onClick = null)
        {
            GameObject go = Make(name, parent, true);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // A null label adds no child label. An empty string still adds an empty Text child, as
            // the Ads buttons do.
            if (label != null)
            {
                Label<Text>(name + "Label", go.transform, label);
            }
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        private static Image Fill(string name, Transform parent)
        {
            Image image = Make(name, parent, true).AddComponent<Image>();
            // Bars start empty and are registered so the screen command can report them.
            image.fillAmount = 0;
            fills.Add(image);
            return image;
        }

        private static void Localise(TextMeshProUGUI text, string term)
        {
            // The term goes into the ForceLocalisation component's THERM field.
            text.gameObject.AddComponent<ForceLocalisation>().THERM = term;
        }

        private static void MainScene()
        {
            fills.Clear();
            Make("AdsManager").AddComponent<AdsManager>().adIds = new ADIDS { publisherId = "0123456789" };
            // In this scene consent is not accepted automatically and the debug console stays off.
            Initializer(false, false);
            Make("Localization").AddComponent<AALocalizationManager>();
            GameObject analytics = Engine.Asset(Make("GameAnalytics"));
            analytics.AddComponent<GameAnalytics>();
            // The analytics object is handed to the helper as a field.
            Make("DalmevanHelper").AddComponent<DalmevanHelper>().gameAnalytics = analytics;
            Make("EasyTouch").AddComponent<EasyTouch>();
            GameObject worldBuilder = Make("WorldBuilder");
            worldBuilder.AddComponent<WorldBuilder>();
            // Built inactive; the GameManager keeps it as m_WorldBuilder.
            worldBuilder.SetActive(false);

            GameObject nailPrefab = Engine.Asset(Make("NailPrefab"));
            // The Nail component sits on a child of the prefab root, which is why FreeNailAngles
            // uses GetComponentInChildren. That child carries a kinematic Rigidbody2D and a circle
            // collider of radius 0.15.
            GameObject nailObject = Make("Nail", nailPrefab.transform);
            nailObject.layer = 9;
            Nail nail = nailObject.AddComponent<Nail>();
            nail.m_Rigidbody2D = nailObject.AddComponent<Rigidbody2D>();
            nail.m_Rigidbody2D.isKinematic = true;
            nail.m_Collider2D = nailObject.AddComponent<CircleCollider2D>();
            ((CircleCollider2D)nail.m_Collider2D).radius = 0.15f;
            nail.m_SpriteRenderer = Make("Sprite", nailObject.transform).AddComponent<SpriteRenderer>();

            GameObject coinPrefab = Engine.Asset(Make("CoinPrefab"));
            // The coin keeps its Coin, collider and sprite on the prefab root itself, matching the
            // fields that Coin.DOExplosion and Coin.Reset use.
            coinPrefab.layer = 10;
            Coin coin = coinPrefab.AddComponent<Coin>();
            coin.m_Collider2D = coinPrefab.AddComponent<CircleCollider2D>();
            ((CircleCollider2D)coin.m_Collider2D).radius = 0.2f;
            coin.m_SpriteRenderer = coinPrefab.AddComponent<SpriteRenderer>();

            // The target sits at (0, 3.5, 0) and parents the Nails and Coins holders, so their
            // children move with it; the cracks start hidden.
            GameObject cible = Make("Cible", new Vector3(0, 3.5f, 0));
            SpriteRenderer cibleSprite = Make("Circle", cible.transform).AddComponent<SpriteRenderer>();
            Transform nails = Make("Nails", cible.transform).transform;
            Transform coins = Make("Coins", cible.transform).transform;
            GameObject cracks = Make("Cracks", cible.transform);
            cracks.SetActive(false);

            SpriteExplode explode = Make("SpriteExplode", new Vector3(0, 3.5f, 0)).AddComponent<SpriteExplode>();
            explode.spriteCircle = cibleSprite;
            for (int i = 0; i < 4; i++)
            {
                // Lays the four pieces out in a 2 by 2 grid around the explosion centre. i % 2
                // picks the column and the integer i / 2 picks the row, so i = 0..3 gives
                // (-0.5,-0.5), (0.5,-0.5), (-0.5,0.5) and (0.5,0.5).
                GameObject piece = Make("Piece" + i, new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0), explode.transform);
                piece.AddComponent<SpriteRenderer>();
                piece.AddComponent<SpriteExplodeElement>();
                piece.AddComponent<Rigidbody2D>();
            }
            GameObject flash = Make("Flash");
            flash.AddComponent<SpriteFlash>().m_SpriteRenderer = flash.AddComponent<SpriteRenderer>();

            GameObject canvas = Make("Canvas", null, true);
            MenuManager menu = canvas.AddComponent<MenuManager>();
            menu.tapToPlay = Label<TextMeshProUGUI>("TapToPlay", canvas.transform, "Tap to play");
            Localise(menu.tapToPlay, "TAP_TO_PLAY");
            menu.score = Label<TextMeshProUGUI>("Score", canvas.transform, "0");
            menu.bestScore = Label<TextMeshProUGUI>("BestScore", canvas.transform, "0");
            menu.level = Label<TextMeshProUGUI>("Level", canvas.transform, "");
            menu.levelCompleted = Label<TextMeshProUGUI>("LevelCompleted", canvas.transform, "");
            menu.coins = Label<TextMeshProUGUI>("Coins", canvas.transform, "0");
            menu.fillAmount = Fill("ProgressBar", canvas.transform);
            Transform icons = Make("NailIcons", canvas.transform, true).transform;
            // Fifteen icon Images. MenuManager.SetListNail shows the first count of them, so any
            // count above fifteen still shows fifteen.
            menu.nailIcons = Enumerable.Range(0, 15).Select(i => Make("NailIcon" + i, icons, true).AddComponent<Image>()).ToList();
            Settings(canvas.transform);
            Continue(canvas.transform);
            GameObject noAds = Make("HeyzapNoAds", canvas.transform, true);
            HeyzapNoAds heyzapNoAds = noAds.AddComponent<HeyzapNoAds>();
            // The no-ads component is given a labelled button object as its noAdsGameobject.
            heyzapNoAds.noAdsGameobject = MakeButton("NoAds", noAds.transform, "No Ads").gameObject;

            GameObject managers = Make("GameManager");
            // GameManager, LevelManager and CibleManager share this one object.
            GameManager gameManager = managers.AddComponent<GameManager>();
            LevelManager levelManager = managers.AddComponent<LevelManager>();
            levelManager.levelList = new List<LevelManager.LevelConfig>();
            // Starts levelList empty, then finds the LevelManager instance method of any
            // visibility whose ContextMenu entry is "Create level" and calls it with no arguments.
            // First throws if no such method exists.
            typeof(LevelManager).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.GetCustomAttribute<ContextMenu>()?.name == "Create level").Invoke(levelManager, null);
            CibleManager cibleManager = managers.AddComponent<CibleManager>();
            cibleManager.gameManager = gameManager;

            // The screwdriver sits at y -3 under the target at y 3.5. Its tip at local y 0.5 lies
            // at world (0, -2.5, 0) and becomes the GameManager's raycast start.
            GameObject screwdriver = Make("Screwdriver", new Vector3(0, -3, 0));
            Player player = screwdriver.AddComponent<Player>();
            Transform tip = Make("Tip", new Vector3(0, 0.5f, 0), screwdriver.transform).transform;
            Transform particles = Make("Particles").transform;
            // Three particle systems under the shared Particles parent, each created inactive.
            player.particleValidList = Enumerable.Range(0, 3).Select(i => Make("ParticleValid" + i, particles).AddComponent<ParticleSystem>()).ToList();
            player.particleValidList.ForEach(p => p.gameObject.SetActive(false));
            player.gameManager = gameManager;
            player.menuManager = menu;
            player.circleCenter = cible.transform;

            // Wires the GameManager to the objects built above; its level design and nail lists
            // start empty.
            gameManager.levelDesigns = new List<LevelDesign>();
            gameManager.fracturedObject = Make("FracturedObject").AddComponent<FracturedObject>();
            gameManager.menuManager = menu;
            gameManager.spriteExplode = explode;
            gameManager.levelManager = levelManager;
            gameManager.playerObject = screwdriver;
            gameManager.raycastStart = tip;
            gameManager.particleHitNail = Make("ParticleHitNail", particles);
            gameManager.particleHitNail.SetActive(false);
            gameManager.nailListTransform = nails;
            gameManager.nailPrefab = nailPrefab;
            gameManager.cibleManager = cibleManager;
            gameManager.cracks = cracks;
            gameManager.cibleObject = cible;
            gameManager.nailList = new List<Transform>();
            gameManager.particleLose = Make("ParticleLose", particles).AddComponent<ParticleSystem>();
            gameManager.coinList = coins;
            gameManager.coin = coinPrefab;
            gameManager.m_WorldBuilder = worldBuilder;
        }

        private static void Settings(Transform canvas)
        {
            GameObject panel = Make("SettingMenu", canvas, true);
            // The panel's CanvasGroup starts at alpha 0, so the screen command leaves out the
            // panel and its title.
            panel.AddComponent<SettingMenu>().canvasGroup = panel.AddComponent<CanvasGroup>();
            panel.GetComponent<CanvasGroup>().alpha = 0;
            Label<TextMeshProUGUI>("SettingTitle", panel.transform, "Settings");

            GameObject gridObject = Make("SettingsGrid", canvas, true);
            GridTopLeftSetCanvasOrder grid = gridObject.AddComponent<GridTopLeftSetCanvasOrder>();
            grid.grid = gridObject.AddComponent<GridLayoutGroup>();
            // The gear button sits outside the grid and calls the grid's OnClicked. Its Image is
            // handed to the grid as imageEngrenage.
            Button gear = MakeButton("Gear", canvas, null, grid.OnClicked);
            grid.imageEngrenage = gear.image;

            Button vibrate = GridButton("Vibrate", gridObject.transform);
            ButtonVibrate buttonVibrate = vibrate.gameObject.AddComponent<ButtonVibrate>();
            buttonVibrate.phone = Make("Phone", vibrate.transform, true);
            buttonVibrate.vibrateLeft = Make("VibrateLeft", vibrate.transform, true);
            buttonVibrate.vibrateRight = Make("VibrateRight", vibrate.transform, true);
            // Each grid button's listener calls OnClicked on the component added to that same
            // button.
            vibrate.onClick.AddListener(buttonVibrate.OnClicked);
            Button instagram = GridButton("Instagram", gridObject.transform);
            instagram.onClick.AddListener(instagram.gameObject.AddComponent<ButtonInstagram>().OnClicked);
            Button moreGames = GridButton("MoreGames", gridObject.transform);
            moreGames.onClick.AddListener(moreGames.gameObject.AddComponent<OpenMoreGames>().OnClicked);
        }

        private static Button GridButton(string name, Transform grid)
        {
            // Grid buttons have no label and carry their own Canvas, CanvasGroup and
            // ButtonAnimation.
            Button button = MakeButton(name, grid, null);
            button.gameObject.AddComponent<Canvas>();
            button.gameObject.AddComponent<CanvasGroup>();
            button.gameObject.AddComponent<ButtonAnimation>();
            return button;
        }

        private static void Continue(Transform canvas)
        {
            GameObject root = Make("ContinueScreen", canvas, true);
            ContinueScreen screen = root.AddComponent<ContinueScreen>();
            // The countdown is shown. The question and the countdown each sit under their own
            // CanvasGroup.
            screen.showCountDown = true;
            GameObject ask = Make("AskForContinue", root.transform, true);
            screen.canvasGroupAskForContinue = ask.AddComponent<CanvasGroup>();
            Localise(Label<TextMeshProUGUI>("ContinueTitle", ask.transform, "Continue?"), "CONTINUE");
            screen.buttonYES = MakeButton("YES", ask.transform, "Yes");
            // The NO button gets no Text label; its label is the localised TextMeshPro child added
            // next.
            screen.buttonNO = MakeButton("NO", ask.transform, null);
            Localise(Label<TextMeshProUGUI>("NoLabel", screen.buttonNO.transform, "No thanks"), "NO_THANKS");
            // The countdown image is built with Fill, so its amount appears in the screen output.
            screen.imageCountDownPopUpContinue = Fill("CountdownFill", ask.transform);
            GameObject countdown = Make("Countdown", root.transform, true);
            screen.parentCountdown = countdown.AddComponent<CanvasGroup>();
            screen.buttonCountdown = MakeButton("CountdownButton", countdown.transform, null);
            screen.textCountdown = Label<TextMeshProUGUI>("CountdownText", screen.buttonCountdown.transform, "");
        }

        private static HeyzapInitializer Initializer(bool autoAccept, bool useConsole)
        {
            // Main calls this with both flags false, and Ads with both true.
            GameObject root = Make("HeyzapInitializer", null, true);
            HeyzapInitializer initializer = root.AddComponent<HeyzapInitializer>();
            initializer.autoAcceptGDPR = autoAccept;
            initializer.showMediationTestSuite = true;
            initializer.endInitialisationAction = new HeyzapInitializer.EndInitialisationAction();
            GameObject menu = Make("ConsentMenu", root.transform, true);
            // The consent menu starts inactive, so Click cannot reach its buttons. The
            // MediationTest button sits on the root, outside the menu.
            menu.SetActive(false);
            initializer.guiGDPR = new HeyzapInitializer.GDPRGUI
            {
                validColor = new Color(0.2f, 0.8f, 0.2f),
                unValidColor = new Color(0.5f, 0.5f, 0.5f),
                title = Label<TextMeshProUGUI>("ConsentTitle", menu.transform, "Your privacy"),
                contentText = Label<TextMeshProUGUI>("ConsentText", menu.transform, "We use your data to show ads that suit you."),
                agreeText = Label<TextMeshProUGUI>("AgreeText", menu.transform, "Accept"),
                notNowtext = Label<TextMeshProUGUI>("NotNowText", menu.transform, "Decline"),
                checkText = Label<TextMeshProUGUI>("CheckText", menu.transform, "Statistics, localisation, preferences"),
            };
            MakeButton("Accept", menu.transform, "Accept", initializer.GdprAccept);
            MakeButton("Decline", menu.transform, "Decline", initializer.GdprDecline);
            // The Validate button's Image becomes validButtonImage.
            initializer.guiGDPR.validButtonImage = MakeButton("Validate", menu.transform, "Validate", initializer.GdprValidation).image;
            // Each check button gets two listeners, invoked in the order added: its toggle first,
            // then ValidColor.
            MakeButton("CheckStatistic", menu.transform, "Statistics", initializer.CheckUncheckStatistic).onClick.AddListener(initializer.ValidColor);
            MakeButton("CheckLocalization", menu.transform, "Localisation", initializer.CheckUncheckLocalization).onClick.AddListener(initializer.ValidColor);
            MakeButton("CheckPreference", menu.transform, "Preferences", initializer.CheckUncheckPreference).onClick.AddListener(initializer.ValidColor);
            MakeButton("InstagramLink", menu.transform, "Instagram", initializer.OpenInstagramLink);
            MakeButton("MediationTest", root.transform, "Mediation Test", initializer.ShowMediationTest);
            DebugConsole console = root.AddComponent<DebugConsole>();
            console.useDebugConsole = useConsole;
            GameObject panel = Make("DebugConsolePanel", root.transform, true);
            // The console panel and its Text are wrapped in a Console value for the DebugConsole.
            console.console = new TalroDor.Heyzap.Console { objectToActive = panel, textZone = Label<Text>("DebugConsoleText", panel.transform, "") };
            return initializer;
        }

        private static void Ads()
        {
            fills.Clear();
            // Same ad manager setup as MainScene, except that consent is accepted automatically
            // and the debug console is on.
            Make("AdsManager").AddComponent<AdsManager>().adIds = new ADIDS { publisherId = "0123456789" };
            Initializer(true, true);
            GameObject canvas = Make("Canvas", null, true);
            // These buttons get a component but no listener here; only GiveCoins gets an explicit
            // onClick listener.
            MakeButton("ShowBanner", canvas.transform, "").gameObject.AddComponent<ButtonShowBanner>();
            MakeButton("HideBanner", canvas.transform, "").gameObject.AddComponent<ButtonHideBanner>();
            MakeButton("DestroyBanner", canvas.transform, "").gameObject.AddComponent<ButtonDestroyBanner>();
            MakeButton("ShowInterstitial", canvas.transform, "").gameObject.AddComponent<ButtonShowInterstitial>();
            MakeButton("ShowVideoInterstitial", canvas.transform, "").gameObject.AddComponent<ButtonShowVideoIntertitial>();
            MakeButton("ShowRewardedVideo", canvas.transform, "").gameObject.AddComponent<ButtonShowRewardedVideo>();
            Button coins = MakeButton("GiveCoins", canvas.transform, "Rewarded Video Give Coins");
            coins.onClick.AddListener(coins.gameObject.AddComponent<ButtonRewardedVideoGiveCoins>().OnClicked);
            MakeButton("ReloadScene", canvas.transform, "").gameObject.AddComponent<ButtonReloadScene>();
            Label<Text>("Loading", canvas.transform, "").gameObject.AddComponent<TextLoading>();
        }

        private static void Demo()
        {
            fills.Clear();
            // The camera sits 10 units back from the sphere at the origin.
            GameObject camera = Make("Camera", new Vector3(0, 0, -10));
            camera.AddComponent<CameraAnimator>();
            camera.AddComponent<AspectUtility>();
            GameObject sphere = Make("Sphere", Vector3.zero);
            sphere.AddComponent<Rigidbody>();
            sphere.AddComponent<SphereAnimator>();
            Make("Benchmark").AddComponent<Benchmark03>();
        }
    }
}
