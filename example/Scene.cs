// Does the Unity editor's part: builds the scenes with every object and inspector field that the
// scripts read, and imports the chapters into prefabs as saving them in the editor does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ArabicSupport;

public static class Scene
{
    /// <summary>
    /// The first folder above the program's own folder that contains src/Story. If there is none,
    /// the exception is thrown from the static initializer, so the first use of Scene fails with a
    /// TypeInitializationException.
    /// </summary>
    public static readonly string SourceFolder = FindSource();
    /// <summary>
    /// Launch calls ImportChapters on every launch, but chapters are imported only once per
    /// process.
    /// </summary>
    static bool imported;
    /// <summary>The command each button's On Click runs, and the button.</summary>
    public static Dictionary<string, Button> OnClick = new Dictionary<string, Button>();

    static string FindSource()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "src", "Story"))) return Path.Combine(d.FullName, "src");
        throw new DirectoryNotFoundException("src/Story not found above " + AppContext.BaseDirectory);
    }

    /// <summary>
    /// The parent is set before the active flag. Passing false creates the object hidden.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// With a key, a tx_LOC component on the same object holds that key in STRING.
    /// </summary>
    static Text Label(string name, GameObject parent, string text, string key = null)
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        if (key != null) t.gameObject.AddComponent<tx_LOC>().STRING = key;
        return t;
    }

    /// <summary>
    /// The sprite carries the object's name, so the snapshot shows which picture it is.
    /// </summary>
    static Image Picture(string name, GameObject parent, bool active = true)
    {
        Image i = Obj(name, parent, active).AddComponent<Image>();
        i.sprite = new Sprite(name);
        return i;
    }

    static Sprite[] Sprites(string name, int count)
    {
        // Numbered from 0: Sprites("SmsIcon", 5) gives SmsIcon0 to SmsIcon4.
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    }

    static GameObject[] Objs(string name, GameObject parent, int count)
    {
        return Enumerable.Range(0, count).Select(i => Obj(name + i, parent)).ToArray();
    }

    static SetSprites Clothes(string name)
    {
        return new SetSprites { bodySprite = new Sprite(name + "Body"), armLSprite = new Sprite(name + "ArmL"), armRSprite = new Sprite(name + "ArmR") };
    }

    static NameSet Names(string inna, string lily, string tommy, string bob, string teacher)
    {
        return new NameSet { Inna = inna, Lily = lily, Tommy = tommy, Bob = bob, Teacher = teacher };
    }

    /// <summary>
    /// Characters start inactive unless asked otherwise. Each has Body, ArmL and ArmR renderers and
    /// a hidden Mask. The default clothes are put on at once, so Inna's body renderer starts on
    /// "InnaDefaultBody".
    /// </summary>
    static CharacterScript Character(string name, GameObject parent, bool active = false)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Animator>();
        CharacterScript c = go.AddComponent<CharacterScript>();
        c.clothesRends.bodyRend = Obj("Body", go).AddComponent<SpriteRenderer>();
        c.clothesRends.armLRend = Obj("ArmL", go).AddComponent<SpriteRenderer>();
        c.clothesRends.armRRend = Obj("ArmR", go).AddComponent<SpriteRenderer>();
        c.mask = Obj("Mask", go, false);
        c.defaultClothes = Clothes(name + "Default");
        c.ballClothes = Clothes(name + "Ball");
        c.clothesRends.SetNewClothes(c.defaultClothes);
        return c;
    }

    /// <summary>The background with RefScript, its five characters and their name sets.</summary>
    static RefScript Story(GameObject root)
    {
        GameObject camera = Obj("Main Camera", root);
        camera.AddComponent<Camera>();
        // The camera sits 10 units back on z.
        camera.transform.position = new Vector3(0, 0, -10);
        GameObject background = Obj("Background", root);
        background.AddComponent<SpriteRenderer>();
        RefScript r = background.AddComponent<RefScript>();
        // The left and right character positions are fixed at x -3 and x 3.
        r.leftCharPos = Obj("LeftPos", background).transform;
        r.leftCharPos.position = new Vector3(-3, 0, 0);
        r.rightCharPos = Obj("RightPos", background).transform;
        r.rightCharPos.position = new Vector3(3, 0, 0);
        r.innaChar = Character("Inna", background).gameObject;
        r.lilyChar = Character("Lily", background).gameObject;
        r.tommyChar = Character("Tommy", background).gameObject;
        r.bobChar = Character("Bob", background).gameObject;
        r.teacherChar = Character("Teacher", background).gameObject;
        r.charIcons = Sprites("SmsIcon", 5);
        // defaultNames and englishNames are the same NameSet instance.
        r.defaultNames = r.englishNames = Names("Inna", "Lily", "Tommy", "Bob", "Teacher");
        r.arabicNames = Names(ArabicFixer.Fix("إينا", true), ArabicFixer.Fix("ليلي", true), ArabicFixer.Fix("تومي", true),
            ArabicFixer.Fix("بوب", true), ArabicFixer.Fix("المعلمة", true));
        return r;
    }

    /// <summary>
    /// The editor's chapter import, in a run of its own: each src/Story/&lt;code&gt;/CHAPTER&lt;n&gt;.txt through
    /// JsonParserScript, saved as the prefab "Chapters/local_&lt;code&gt;/&lt;code&gt;Chapter&lt;n&gt;".
    /// </summary>
    public static void ImportChapters()
    {
        if (imported) return;
        imported = true;
        // Resources load from src/Resources from here on.
        Resources.folder = Path.Combine(SourceFolder, "Resources");
        // The import gets a launch of its own with persistentDataPath at src/Story.
        JsonParserScript parser = ImportScene(Path.Combine(SourceFolder, "Story"));
        // Language folders and chapter files are taken in string order. "CHAPTER10.txt" comes
        // before "CHAPTER2.txt".
        foreach (string folder in Directory.GetDirectories(Path.Combine(SourceFolder, "Story")).OrderBy(f => f))
        {
            string code = Path.GetFileName(folder);
            foreach (string file in Directory.GetFiles(folder, "CHAPTER*.txt").OrderBy(f => f))
            {
                // "CHAPTER2.txt" gives "2", so ImportChapter2 is called with chaptersToImport set
                // to the folder's name.
                string n = Path.GetFileNameWithoutExtension(file).Substring("CHAPTER".Length);
                parser.chaptersToImport = code;
                typeof(JsonParserScript).GetMethod("ImportChapter" + n).Invoke(parser, null);
                GameObject chapter = null;
                // The import can take several frames. The loop waits at most 10 for an object
                // named, for example, "enChapter1".
                for (int frame = 0; frame < 10 && chapter == null; frame++)
                {
                    Host.Frame();
                    chapter = GameObject.Find(code + "Chapter" + n);
                }
                if (chapter == null) throw new InvalidDataException("Chapter not imported: " + file);
                // Only the English first chapter gets a price tag: option 1 of its "Shop" passage,
                // priced "12".
                if (code == "en" && n == "1") AddPriceTag(chapter, "Shop", 1, "12");
                // Registered as, for example, "Chapters/local_en/enChapter1".
                Resources.RegisterPrefab("Chapters/local_" + code + "/" + code + "Chapter" + n, chapter);
            }
        }
    }

    /// <summary>The scene of only what the import touches; persistentDataPath is src/Story.</summary>
    public static JsonParserScript ImportScene(string storyFolder)
    {
        Host.FreshLaunch(storyFolder, typeof(MainMenuScript).Assembly);
        // The root stays inactive while fields are filled, so no script on it starts before its
        // references are set.
        GameObject root = Obj("Import", null, false);
        Story(root);
        JsonParserScript parser = Obj("JsonParser", root).AddComponent<JsonParserScript>();

        // The chapter object is active and top-level. It is registered as "Editor/Chapter" and
        // parents the parsed passages.
        GameObject chapter = Obj("Chapter", null);
        chapter.AddComponent<Canvas>();
        chapter.AddComponent<ChapterScript>();
        Resources.RegisterPrefab("Editor/Chapter", chapter);
        parser.passageParent = chapter;

        // The passage template stays inactive. Each of its three option Texts sits under its own
        // Option0 to Option2 object, which AddPriceTag treats as the option's button.
        GameObject passage = Obj("Passage", null, false);
        PassagScript p = passage.AddComponent<PassagScript>();
        p.contentDisplay = Label("Content", passage, "");
        p.charNameDisplay = Label("Name", passage, "");
        p.optionsHolder = Obj("Options", passage, false);
        p.options = Enumerable.Range(0, 3).Select(i => Label("Text", Obj("Option" + i, p.optionsHolder), "")).ToArray();
        Resources.RegisterPrefab("Editor/Passage", passage);
        parser.passagePrefab = passage;

        root.SetActive(true);
        return parser;
    }

    /// <summary>A designer's price tag on one option's button: its second child, holding the price Text.</summary>
    static void AddPriceTag(GameObject chapter, string passageName, int option, string price)
    {
        // Find looks only at the chapter's direct children. The Option object gets PriceTag as its
        // second child, after Text.
        GameObject button = chapter.transform.Find(passageName).GetComponent<PassagScript>().options[option].transform.parent.gameObject;
        Label("Price", Obj("PriceTag", button), price);
    }

    static NativeADUnit AdUnit(string name, GameObject menu)
    {
        // Each ad unit starts hidden under the menu that it names as rootObject.
        GameObject go = Obj(name, menu, false);
        NativeADUnit u = go.AddComponent<NativeADUnit>();
        u.nativeAdTexture = Picture("AdImage", go);
        u.headlineContent = Label("Headline", go, "");
        u.callToActionContent = Label("Action", go, "");
        u.crossPromoRend = Picture("PromoIcon", go);
        u.rootObject = menu;
        return u;
    }

    static Button ChapterButton(string name, GameObject parent)
    {
        // The layout under each chapter button is Frame/Icon, Frame/PriceTag/Price, Lock, and a
        // hidden Timer/Time.
        GameObject go = Obj(name, parent);
        Button b = go.AddComponent<Button>();
        GameObject frame = Obj("Frame", go);
        Picture("Icon", frame);
        Label("Price", Obj("PriceTag", frame), "");
        Obj("Lock", go);
        Label("Time", Obj("Timer", go, false), "");
        return b;
    }

    static AudioClip Clip(string name) { return new AudioClip(name); }

    /// <summary>The main scene, built under an inactive root and then switched on.</summary>
    public static void Build()
    {
        // Everything is built under this inactive root and switched on at the end, so all fields
        // are set before any script starts.
        GameObject root = Obj("Scene", null, false);

        AudioManager audio = Obj("AudioManager", root).AddComponent<AudioManager>();
        audio.musicAsrc = Obj("Music", audio.gameObject).AddComponent<AudioSource>();
        audio.effectsAsrc = Obj("Effects", audio.gameObject).AddComponent<AudioSource>();
        audio.ringingAsrc = Obj("Ringing", audio.gameObject).AddComponent<AudioSource>();
        // Every public AudioClip field gets a clip named after the field, so the snapshot shows
        // which field is playing.
        foreach (System.Reflection.FieldInfo f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, Clip(f.Name));
        audio.flipSnds = new[] { Clip("flip1"), Clip("flip2") };
        audio.musicAsrc.clip = audio.mainMenuAudio;

        RefScript story = Story(root);
        CharacterScript inna = story.innaChar.GetComponent<CharacterScript>();
        // Inna gets three hair and three lip objects, matched by the three preview ones below.
        GameObject[] innaHairs = Objs("Hair", story.innaChar, 3);
        GameObject[] innaLips = Objs("Lips", story.innaChar, 3);

        // The menus.
        GameObject canvas = Obj("Canvas", root);
        MainMenuScript menu = canvas.AddComponent<MainMenuScript>();
        menu.mainMenu = Obj("MainMenu", canvas);
        Label("PlayLabel", menu.mainMenu, "Play", "PLAY");
        Label("SettingsLabel", menu.mainMenu, "Settings", "SETTINGS");
        menu.gemDisplay = Label("Gems", menu.mainMenu, "0");
        menu.facebookGemIndicator = Obj("FacebookGem", menu.mainMenu);
        menu.instaGemIndicator = Obj("InstaGem", menu.mainMenu);
        menu.mainMenuEffect = Obj("MainMenuEffect", menu.mainMenu);
        menu.flareEffect = Obj("Flare", menu.mainMenu);

        menu.settingsMenu = Obj("SettingsMenu", canvas);
        menu.settingsMenu.AddComponent<Animator>();
        SettingsMenuScript settings = menu.settingsMenu.AddComponent<SettingsMenuScript>();
        settings.musicOnSprite = new Sprite("MusicOn");
        settings.musicOffSprite = new Sprite("MusicOff");
        settings.dropDownOnS = new Sprite("DropdownSoundOn");
        settings.dropDownOffS = new Sprite("DropdownSoundOff");
        settings.musicImage = Picture("MusicIcon", menu.settingsMenu);
        settings.languagesHolder = Obj("Languages", menu.settingsMenu);
        // Nine flags, from index 0 (En) to index 8 (Pt).
        settings.lngIcons = new[] { "En", "Ru", "Fr", "De", "It", "Tr", "Ar", "Es", "Pt" }.Select(l => new Sprite("Flag" + l)).ToArray();
        settings.lngIconRend = Picture("LanguageIcon", menu.settingsMenu);
        Label("MusicLabel", menu.settingsMenu, "Music", "MUSIC");
        Label("LanguageLabel", menu.settingsMenu, "Language", "LANGUAGE");

        menu.chapterMenu = Obj("ChapterMenu", canvas);
        Obj("Book", menu.chapterMenu).AddComponent<AutoFlip>();
        menu.chapterButtons = new[] { ChapterButton("Chapter1", menu.chapterMenu), ChapterButton("Chapter2", menu.chapterMenu) };
        // Only chapter 1 starts unlocked.
        menu.chapterButtons[0].transform.Find("Lock").gameObject.SetActive(false);
        // The keys are "ChapterControl.StartChapter 0" and "ChapterControl.StartChapter 1", for
        // buttons 0 and 1.
        OnClick = Enumerable.Range(0, menu.chapterButtons.Length).ToDictionary(i => "ChapterControl.StartChapter " + i, i => menu.chapterButtons[i]);

        menu.gameMenu = Obj("GameMenu", canvas);
        menu.watchVideoButton = Picture("VideoButton", menu.gameMenu);
        Obj("PhoneIcon", menu.gameMenu).AddComponent<vibrateScr>();
        menu.dropdownMenu = Obj("DropdownMenu", menu.gameMenu);
        settings.dropDownSoundRend = Picture("SoundIcon", menu.dropdownMenu);
        Label("HomeLabel", menu.dropdownMenu, "Home", "HOME");

        menu.rateMenu = Obj("RateMenu", canvas);
        Label("RateLabel", menu.rateMenu, "Rate us", "RATE");
        menu.optionsPanel = Obj("ContinueOrStartOver", canvas);
        menu.chapIconDisplay = Picture("ChapterIcon", menu.optionsPanel);
        menu.shopPanel = Obj("Shop", canvas);
        PrikazijLocCenu prices = menu.shopPanel.AddComponent<PrikazijLocCenu>();
        prices.text1 = Label("Price1", menu.shopPanel, "");
        prices.text2 = Label("Price2", menu.shopPanel, "");
        prices.text3 = Label("Price3", menu.shopPanel, "");
        prices.text4 = Label("Price4", menu.shopPanel, "");
        prices.text5 = Label("Price5", menu.shopPanel, "");
        menu.watchVideoButtonShop = Obj("ShopVideoButton", menu.shopPanel);
        menu.exitMenu = Obj("ExitMenu", canvas, false);
        menu.videoFinished = Label("VideoFinished", canvas, "Finished", "VIDEO_FINISHED").gameObject;
        menu.videoNotFinished = Label("VideoNotFinished", canvas, "Not finished", "VIDEO_NOT_FINISHED").gameObject;
        menu.chapterDoneMenu = Obj("ChapterDone", canvas);
        menu.timerPanel = Obj("TimerPanel", canvas);
        menu.timerPanelChapterDisplay = Picture("ChapterIcon", menu.timerPanel);
        menu.chapterPriceDisplay = Label("Price", menu.timerPanel, "");
        menu.chapterUnlockTimeDisplay = Label("Time", menu.timerPanel, "");
        menu.afterRateOrLikeReward = Obj("RewardPopup", canvas, false);
        menu.askToWatchVideo = Obj("AskToWatchVideo", canvas);
        menu.splashAnimator = Obj("Splash", canvas).AddComponent<Animator>();

        GameObject daily = Obj("DailyReward", canvas, false);
        DailyChallangeScript dc = daily.AddComponent<DailyChallangeScript>();
        dc.rewardDisplay = Label("Reward", daily, "");
        GameObject[] days = Objs("Day", daily, 7);
        // The day animators start disabled, and the snapshot shows them as "off".
        dc.dailyButtonAnimators = days.Select(d => { Animator a = d.AddComponent<Animator>(); a.enabled = false; return a; }).ToArray();
        dc.checkmarks = days.Select(d => Picture("Check", d, false).gameObject).ToArray();
        dc.locks = days.Select(d => Obj("Lock", d)).ToArray();
        // Day 1 gives 5 and day 7 gives 40.
        dc.rewards = new[] { 5, 10, 15, 20, 25, 30, 40 };
        dc.dailyGemWonEffect = Obj("DailyGemEffect", canvas, false);
        menu.dailyRewardPanel = daily;

        GameObject gem = Picture("AnimatedGem", canvas).gameObject;
        MovingGemScript moving = gem.AddComponent<MovingGemScript>();
        Obj("Particles", gem, false);
        moving.whereToMove = Obj("GemTarget", canvas).GetComponent<RectTransform>();
        moving.whereToMove.position = new Vector3(400, 900, 0);
        moving.midPosition = Obj("GemMid", canvas).GetComponent<RectTransform>();
        moving.midPosition.position = new Vector3(200, 300, 0);
        menu.animatedGem = gem;

        menu.gemsBoughtPopup = Obj("GemsBought", canvas, false);
        GameObject window = Obj("Window", menu.gemsBoughtPopup);
        Objs("Part", window, 4);
        Label("Amount", window, "");

        // The change room, with the dress-up preview of the main character (GameControl starts
        // after MainMenuScript).
        GameObject room = Obj("ChangeRoom", root, false);
        room.AddComponent<ChangeroomSoundControl>();
        GameControl game = Obj("GameControl", root).AddComponent<GameControl>();
        game.changeRoom = room;
        game.outfits = new[] { Clothes("Outfit0"), Clothes("Outfit1"), Clothes("Outfit2") };
        game.eyes = Enumerable.Range(0, 3).Select(i => new EyesSprites { eyeL = new Sprite("Eye" + i + "L"), eyeR = new Sprite("Eye" + i + "R") }).ToArray();
        game.previewChar = Character("Preview", room, true);
        game.previewHairs = Objs("Hair", game.previewChar.gameObject, 3);
        game.previewLips = Objs("Lips", game.previewChar.gameObject, 3);
        game.previewEyeLRend = Obj("EyeL", game.previewChar.gameObject).AddComponent<SpriteRenderer>();
        game.previewEyeRRend = Obj("EyeR", game.previewChar.gameObject).AddComponent<SpriteRenderer>();
        game.mainChar = inna;
        game.mainCharHairs = innaHairs;
        game.mainCharLips = innaLips;
        game.mainCharEyeLRend = Obj("EyeL", story.innaChar).AddComponent<SpriteRenderer>();
        game.mainCharEyeRRend = Obj("EyeR", story.innaChar).AddComponent<SpriteRenderer>();
        game.activeButton = new Sprite("TabActive");
        game.inactiveButton = new Sprite("TabInactive");
        string[] tabNames = { "Hair", "Outfit", "Lips" };
        game.buttons = tabNames.Select(n => Picture(n + "TabButton", room)).ToArray();
        game.tabs = tabNames.Select(n => Obj(n + "Tab", room)).ToArray();
        // Three swaps, one flag each: t 0 is hair, t 1 is outfit, t 2 is lips.
        for (int t = 0; t < 3; t++)
        {
            ChangeMenuItemSwap swap = Obj(tabNames[t] + "Swap", game.tabs[t]).AddComponent<ChangeMenuItemSwap>();
            swap.items = Objs(tabNames[t] + "Item", swap.gameObject, 3);
            swap.isHair = t == 0;
            swap.isOutfit = t == 1;
            swap.isLips = t == 2;
        }
        Objs("EyesButton", game.tabs[2], 3);
        Label("Continue", room, "Continue", "CONTINUE");

        // Native ads, the Android callbacks' targets and the store.
        NativeADControl ads = Obj("NativeADControl", root).AddComponent<NativeADControl>();
        // The package name is lower case with the spaces removed: "Dream Wedding" gives
        // "com.stories.dreamwedding".
        ads._crossPromos = new[] { "Dream Wedding", "Royal Ball", "Campus Love" }
            .Select(n => new CrossPromo { name = n, icon = new Sprite(n), package = "com.stories." + n.Replace(" ", "").ToLower() }).ToArray();
        ads._mainMenuAd = AdUnit("MainMenuAd", menu.mainMenu);
        ads._settingsMenuAd = AdUnit("SettingsAd", menu.settingsMenu);
        ads._shopMenuAd = AdUnit("ShopAd", menu.shopPanel);
        ads._bookUnits = new[] { AdUnit("BookAd1", menu.chapterMenu), AdUnit("BookAd2", menu.chapterMenu) };
        Obj("AdManager", root).AddComponent<AdManager>();
        // These prices must be set before Purchaser is added. art_1 to art_5 cost $1.99, $3.99,
        // $5.99, $7.99 and $9.99.
        foreach (int i in Enumerable.Range(1, 5)) UnityEngine.Purchasing.UnityPurchasing.localizedPrices["art_" + i] = "$" + (i * 2 - 1) + ".99";
        Obj("Purchaser", root).AddComponent<Purchaser>();
        Obj("TextManager", root).AddComponent<TextManager>();

        ChapterControl chapters = Obj("ChapterControl", root).AddComponent<ChapterControl>();
        chapters.chapterIcons = Sprites("ChapterIcon", 2);
        chapters.chapterGemPrice = 20;

        root.SetActive(true);
    }

    /// <summary>A fresh launch with the main scene, persistentDataPath at the data folder.</summary>
    public static void Launch(string dataFolder)
    {
        // The order matters. The import does its own fresh launch at src/Story, so the launch on
        // the data folder must come after it, or persistentDataPath would stay at src/Story.
        ImportChapters();
        Host.FreshLaunch(dataFolder, typeof(MainMenuScript).Assembly);
        Build();
    }
}
