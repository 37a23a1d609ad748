/*
 * Builds the two scenes that Program plays by creating GameObjects, adding the game's components
 * and assigning their fields directly in code. Register hands both builders to Host under the
 * names that Program.Start, the Scene level and each UILoadingLevel refer to. BuildTitle wires
 * UITitle to its pages, ranking, login dialog, loading page and quit dialog. BuildGame wires
 * GameManager, Table, the HUD, the result and message panels, backgrounds and music, and gives one
 * shared instance to every script that needs it. The helpers at the end make a named child with
 * one component, and set the tags and active states that Program.Screen reads.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the "Title" and "Game" scenes from the game's classes, as the Unity scene files hold
/// them: each under an inactive root, its fields wired, then the root activated. Prefabs sit under
/// an inactive holder so only their copies wake. Art is blank: sprites, clips, materials and sounds
/// are empty stand-in objects with names.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: the first four kinds form the starting deck, the next three are unlocked by
    /// level in BuildGame, and the level-complete bonus list follows the same order.
    /// </summary>
    public static readonly Block.KIND[] FRUITS =
    {
        Block.KIND.StupidApple, Block.KIND.NoBrainHappy, Block.KIND.FlyingBanana, Block.KIND.CrazyOrange,
        Block.KIND.Grape, Block.KIND.TornadoPineapple, Block.KIND.Watermelon
    };

    public static void Register()
    {
        Host.Register("Title", BuildTitle);
        Host.Register("Game", BuildGame);
    }

    static void BuildTitle()
    {
        GameObject root = new GameObject("Title");
        // Components added under an inactive object do not wake yet, so every Awake below runs
        // only at the final activation, after all fields are assigned.
        root.active = false;
        Add<Scene>(root, "Scene");
        UIStack stack = Add<UIStack>(root, "UIStack");
        UITitle title = Add<UITitle>(root, "UITitle");
        // UITitle gets the same UIStack whose top Program.Screen uses to choose which page to
        // print.
        title.uiStack = stack;

        // Each Page gets a UIMover, so the screen print shows it only while it is the stack's top;
        // the buttons named here are created but not kept in fields.
        title.uiMenu = Page(root, "Menu", "Play", "Scores", "How", "Leaderboard", "Social");
        // Buttons that UITitle holds are made one at a time, so that their references can be
        // stored.
        title.btnQuit = Button(title.uiMenu, "Quit");
        title.btnLinkStore = Button(title.uiMenu, "Store");
        // This lock on the menu page is handed to the quit dialog below, which is why it is kept
        // in a local.
        UIInputLock menuLock = title.uiMenu.AddComponent<UIInputLock>();
        title.uiMode = Page(root, "Mode", "Classic", "Time", "TimeOut");
        title.uiPlay = Page(root, "Play");
        title.uiPlay_Continue = Button(title.uiPlay, "Continue");
        title.uiPlay_NewGame = Button(title.uiPlay, "NewGame");
        title.uiTimeOut = Page(root, "TimeOut", "1Minute", "2Minutes", "3Minutes");
        title.uiScores = Page(root, "Scores", "Local");
        title.btnGlobalScore = Button(title.uiScores, "Global");
        title.uiHow = Page(root, "How");
        title.uiMore = Page(root, "More");

        title.uiRanking = Page(root, "Ranking", "PrevMode", "NextMode");
        UIRanking ranking = title.uiRanking.AddComponent<UIRanking>();
        ranking.sprTitle = Sprite(title.uiRanking, "RankingTitle", "Local", "Global");
        ranking.labelMode = Text(title.uiRanking, "RankingMode");
        // The loop fills however many slots UIRanking's lines array already has; the names count
        // from 1, so slot 0 gets Date1 and Score1.
        for (int i = 0; i < ranking.lines.Length; i++)
        {
            ranking.lines[i] = new UIRanking.Line();
            ranking.lines[i].date = Text(title.uiRanking, "Date" + (i + 1));
            ranking.lines[i].score = Text(title.uiRanking, "Score" + (i + 1));
        }

        title.uiGree = Page(root, "Login");
        // The Login page is also the dialog: its UIDialog's OK and cancel are the Login and Close
        // buttons.
        title.dlgGree = title.uiGree.AddComponent<UIDialog>();
        title.dlgGree.btnOk = Button(title.uiGree, "Login");
        title.dlgGree.btnCancel = Button(title.uiGree, "Close");
        title.dlgGree.note = Text(title.uiGree, "Note");

        title.uiLoadingLevel = Page(root, "Loading");
        // The Title's loading page targets the Game scene; BuildGame makes the reverse one, which
        // targets Title.
        Loading(title.uiLoadingLevel, "Game");

        // Back sits on the root rather than on a page, so the screen print lists it whenever it is
        // active, whatever page is on top.
        title.btnBack = Button(root, "Back");
        title.backgroundOfMenu = Background(root, "MenuBackground");
        title.backgroundOfHow = Background(root, "HowBackground");
        title.bgmIntro01 = Music(root, "Intro1");
        title.bgmIntro02 = Music(root, "Intro2");
        title.bgmScore = Music(root, "ScoreMusic");
        title.uiBackgroundMenuObj = Child(root, "MenuFruits");
        title.uiSpritesAtPlatform = new PackedSprite[0];

        GameObject quitObj = Child(root, "UIQuit");
        UIQuit quit = quitObj.AddComponent<UIQuit>();
        quit.quitApplication = true;
        // The QuitDialog panel is created active, unlike the panels of the Game scene; its Ok and
        // Cancel buttons are kept in no field, so they are found by name.
        quit.buttons = Panel(quitObj, "QuitDialog", true);
        Button(quit.buttons, "Ok");
        Button(quit.buttons, "Cancel");
        quit.planes = new GameObject[] { Child(quitObj, "QuitPlane") };
        quit.uiInputLocks = new UIInputLock[] { menuLock };
        title.uiQuitObj = quitObj;

        root.active = true;
    }

    static void BuildGame()
    {
        GameObject root = new GameObject("Game");
        root.active = false;
        // This scene's Scene component is given Title as its level, while the Title scene's is
        // left unset.
        Add<Scene>(root, "Scene").level = "Title";
        GameObject camera = Child(root, "Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks up; the camera sits at z = -100,
        // back from the plane at z = 0.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -100);

        // The UI's scripts come before GameManager's, so the HUD wakes in the frame the first level
        // starts, before GameManager announces it.
        GameObject uiObj = Child(root, "UIGame");
        UIGame uiGame = uiObj.AddComponent<UIGame>();
        Add<ObjectPoolManager>(root, "ObjectPoolManager");
        ScoreManager scoreMgr = Add<ScoreManager>(root, "ScoreManager");
        Add<RemoveDeck>(root, "RemoveDeck");
        Table table = Add<Table>(root, "Table");
        GameManager gameMgr = Add<GameManager>(root, "GameManager");
        table.gameMgr = gameMgr;
        // Table and UIGame receive the GameManager created just above.
        uiGame.gameMgr = gameMgr;

        // Prefabs
        GameObject prefabs = Child(root, "Prefabs");
        // The holder stays inactive after the root wakes, so every template reports inactive in
        // hierarchy and the screen print skips it.
        prefabs.active = false;
        GameObject explosion = Child(prefabs, "Explosion");
        // Both explosion animations last half a second.
        explosion.AddComponent<EffectExplosion>().anis = new Animation[] { Animation(explosion, "Explosion1", 0.5f), Animation(explosion, "Explosion2", 0.5f) };
        GameObject cut = Child(prefabs, "Cut");
        // A null name puts the sprite on the Cut object itself rather than on a child.
        cut.AddComponent<EffectCut>().sprite = Sprite(cut, null, "Cut");
        GameObject juice = Child(prefabs, "Juice");
        juice.AddComponent<FruitJuice>().sprite = Sprite(juice, null, "Juice1", "Juice2");
        GameObject particle = Child(prefabs, "Particle");
        particle.AddComponent<EffectParticle>().particle = particle.AddComponent<ParticleSystem>();
        GameObject selected = Child(prefabs, "Selected");
        selected.AddComponent<EffectSelected>().sprite = Sprite(selected, null);
        GameObject scoreEffect = ScoreEffect(prefabs, "ScoreEffect");
        GameObject timeEffect = ScoreEffect(prefabs, "TimeEffect");

        // This makes one prefab per kind, named after the kind, in FRUITS order and on the Block
        // layer; each fruit gets the explosion, cut and juice templates as effectDead, effectBomb
        // and effectJuice.
        Block[] fruits = FRUITS.Select(kind => Fruit<Block>(prefabs, kind.ToString(), "Block", kind, explosion, cut, juice)).ToArray();
        // The gem uses kind None and the Gem layer, and it takes the particle template where
        // fruits take juice.
        Gem gem = Fruit<Gem>(prefabs, "Gem", "Gem", Block.KIND.None, explosion, cut, particle);
        gem.rootOfChildBlock = Child(gem.gameObject, "ChildBlock");
        Add<SkinnedMeshRenderer>(gem.gameObject, "Mesh");
        gem.gemItems = new GemItem[] { Jewel(0, 3, Color.white, GemEffectType.BOMB), Jewel(1, 5, Color.yellow, GemEffectType.CLEAR_ALL) };
        gem.catchedEffectTime = timeEffect;

        gameMgr.cachedBlocks = fruits;
        gameMgr.cachedGems = new Gem[] { gem };
        gameMgr.blocksDeck = new BlocksDeck();
        // Take(4) keeps StupidApple, NoBrainHappy, FlyingBanana and CrazyOrange as the starting
        // deck.
        gameMgr.blocksDeck.defaultBlocks = fruits.Take(4).ToArray();
        // fruits[4], [5] and [6] are Grape at level 2, TornadoPineapple at level 4 and Watermelon
        // at level 6, each alone in its entry.
        gameMgr.blocksDeck.newBlocksByLevel = new BlocksByLevel[] { NewFruit(2, fruits[4]), NewFruit(4, fruits[5]), NewFruit(6, fruits[6]) };
        gameMgr.table = table;
        gameMgr.catchedEffectSelected = selected;
        // The same TimeEffect template also goes to the gem above.
        gameMgr.catchedEffectTime = timeEffect;
        scoreMgr.effectScoreObj = scoreEffect;
        gameMgr.effectBubble = Add<EffectBubble>(root, "EffectBubble");
        gameMgr.effectBubble.particle = gameMgr.effectBubble.gameObject.AddComponent<ParticleSystem>();

        // HUD
        GameObject hud = Panel(uiObj, "HUD", false);
        UIHUD uiHUD = hud.AddComponent<UIHUD>();
        UIHide hudHide = hud.AddComponent<UIHide>();
        // The same UIHide is given to GameManager, UILevelComplete and UINewFruit, so all of them
        // act on this one HUD.
        uiGame.uiLockInputInHUD = hud.AddComponent<UIInputLock>();
        uiGame.uiHUDobj = hud;
        gameMgr.uiHideOfHUD = hudHide;
        uiHUD.scoreMgr = scoreMgr;
        uiHUD.gameMgr = gameMgr;
        uiHUD.uiLevel = Child(hud, "LevelPanel");
        uiHUD.labelLevel = Text(uiHUD.uiLevel, "Level");
        uiHUD.labelScore = Text(hud, "Score");
        uiHUD.labelBestScore = Text(hud, "Best");
        // Each gauge is its own child, so the screen print names it by that child, as in "gauge
        // TimeGauge".
        uiHUD.scoreGage = Add<UIProgressBar>(hud, "ScoreGauge");
        uiHUD.levelGage = Add<UIProgressBar>(hud, "LevelGauge");
        uiHUD.timeModeGage = Add<UIProgressBar>(hud, "TimeGauge");
        uiHUD.timeOut1Gage = Add<UIProgressBar>(hud, "TimeOut1Gauge");
        uiHUD.timeOut2Gage = Add<UIProgressBar>(hud, "TimeOut2Gauge");
        uiHUD.timeOut3Gage = Add<UIProgressBar>(hud, "TimeOut3Gauge");
        uiHUD.uiHint = Button(hud, "Hint");
        uiHUD.sprTime = Sprite(hud, "TimeIcon");
        uiHUD.uiTop = Add<EZScreenPlacement>(hud, "Top");
        uiHUD.uiBottom = Add<EZScreenPlacement>(hud, "Bottom");
        uiHUD.sndWarning = Music(hud, "Warning");
        // The Pause button and the menu buttons below are kept in no field; the press command
        // reaches them by name.
        Button(hud, "Pause");

        // Panels shown later
        uiGame.uiHelpObj = Panel(uiObj, "Help", false);
        uiGame.uiHowScroll = Add<UIScrollList>(uiGame.uiHelpObj, "HowScroll");
        uiGame.uiMenuObj = Panel(uiObj, "Menu", false);
        Button(uiGame.uiMenuObj, "Resume");
        Button(uiGame.uiMenuObj, "Restart");
        Button(uiGame.uiMenuObj, "Home");
        uiGame.uiSoundOff = Button(uiGame.uiMenuObj, "SoundOff");
        uiGame.uiSoundOn = Button(uiGame.uiMenuObj, "SoundOn");

        GameObject loadingObj = Child(root, "Loading");
        // One UILoadingLevel targeting Title is shared by GameManager and the level-complete
        // panel.
        UILoadingLevel loading = Loading(loadingObj, "Title");
        gameMgr.uiLoadingLevel = loading;

        uiGame.uiLevelCompleteObj = Panel(uiObj, "UILevelComplete", false);
        UILevelComplete complete = uiGame.uiLevelCompleteObj.AddComponent<UILevelComplete>();
        complete.gameMgr = gameMgr;
        complete.uiHideOfHUD = hudHide;
        // The title sprite holds one animation per ending: level complete, game over and time
        // over.
        complete.titleLevelComplete = Sprite(complete.gameObject, "CompleteTitle", "LevelComplete", "GameOver", "TimeOver");
        complete.labelScore = Text(complete.gameObject, "CompleteScore");
        complete.labelTotalScore = Text(complete.gameObject, "CompleteTotal");
        complete.labelBestScore = Text(complete.gameObject, "CompleteBest");
        complete.bonusScroll = Add<UIScrollList>(complete.gameObject, "BonusList");
        // This makes nine list items, one per fruit in FRUITS order, then Jewel00 and Jewel01,
        // matching the gem material names; all are children of the bonus list.
        complete.bonusItems = FRUITS.Select(kind => kind.ToString()).Concat(new string[] { "Jewel00", "Jewel01" })
            .Select(name => Add<UIListItem>(complete.bonusScroll.gameObject, name)).ToArray();
        complete.btnNext = Button(complete.gameObject, "Next");
        complete.btnBack = Button(complete.gameObject, "Back");
        complete.btnRefresh = Button(complete.gameObject, "Refresh");
        complete.btnRanking = Button(complete.gameObject, "Ranking");
        complete.uiLoadingLevel = loading;

        uiGame.uiNewFruitObj = Panel(uiObj, "NewFruit", false);
        UINewFruit newFruit = uiGame.uiNewFruitObj.AddComponent<UINewFruit>();
        newFruit.gameMgr = gameMgr;
        newFruit.uiHideOfHUD = hudHide;
        newFruit.srpiteOfFruits = new PackedSprite[0];
        uiGame.uiNoMoreMoveObj = Panel(uiObj, "NoMoreMove", false);
        uiGame.uiNoMoreMoveObj.AddComponent<UINoMoreMove>().btnOk = Button(uiGame.uiNoMoreMoveObj, "Ok");

        GameObject toastObj = Child(root, "UIToastMessage");
        // The toast text starts hidden, so the screen print omits it until it is shown.
        toastObj.AddComponent<SpriteText>().Hide(true);
        // Both GameManager fields receive the same UIToastMessage.
        gameMgr.uiToastMessage = gameMgr.ToastMessage = toastObj.AddComponent<UIToastMessage>();
        gameMgr.uiGame = uiGame;

        GameObject messageObj = Child(root, "GameMessage");
        GameMessage message = messageObj.AddComponent<GameMessage>();
        message.gameMgr = gameMgr;
        message.table = table;
        message.sprGo = Sprite(messageObj, "GO");
        message.sprLevel = Sprite(messageObj, "LEVEL");
        message.sprLevelUp = Sprite(messageObj, "LEVEL_UP");
        message.sprGoodTaste = Sprite(messageObj, "GOOD_TASTE");
        message.sprDelicious = Sprite(messageObj, "DELICIOUS");
        message.sprVeryDelicious = Sprite(messageObj, "VERY_DELICIOUS");
        message.uiNumbers = Add<UINumbers>(messageObj, "LevelNumber");
        string[] digits = Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray();
        // Three digit sprites, Digit0 to Digit2, each carry animations named 0 to 9.
        message.uiNumbers.sprites = Enumerable.Range(0, 3).Select(i => Sprite(message.uiNumbers.gameObject, "Digit" + i, digits)).ToArray();
        // All nine sprites of GameMessage start hidden, so none is printed before a script shows
        // it.
        foreach (PackedSprite sprite in message.uiNumbers.sprites.Concat(new PackedSprite[] { message.sprGo, message.sprLevel, message.sprLevelUp, message.sprGoodTaste, message.sprDelicious, message.sprVeryDelicious }))
        {
            sprite.Hide(true);
        }
        message.sndGo = Add<AudioSource>(messageObj, "GoSound");
        message.sndGoodTaste = Add<AudioSource>(messageObj, "GoodTasteSound");
        message.sndDelicious = Add<AudioSource>(messageObj, "DeliciousSound");
        message.sndVeryDelicious = Add<AudioSource>(messageObj, "VeryDeliciousSound");
        message.sndLevelUp = Add<AudioSource>(messageObj, "LevelUpSound");

        GameObject backgroundObj = Child(root, "UIBackground");
        UIBackground background = backgroundObj.AddComponent<UIBackground>();
        background.gameMgr = gameMgr;
        // Nine fading backgrounds are made, Background0 to Background8, in index order.
        background.sprites = Enumerable.Range(0, 9).Select(i => Background(backgroundObj, "Background" + i)).ToArray();

        GameObject musicObj = Child(root, "MusicGame");
        MusicGame music = musicObj.AddComponent<MusicGame>();
        music.gameMgr = gameMgr;
        music.uiBackground = background;
        // Classic gets three tracks, and Time and TimeOut get two each; Music puts each on its own
        // object together with its AudioSource.
        music.sndmMinsInClassic = new EffectFadeAudio[] { Music(musicObj, "Classic1"), Music(musicObj, "Classic2"), Music(musicObj, "Classic3") };
        music.sndMainsInTime = new EffectFadeAudio[] { Music(musicObj, "Time1"), Music(musicObj, "Time2") };
        music.sndMainsInTimeOut = new EffectFadeAudio[] { Music(musicObj, "TimeOut1"), Music(musicObj, "TimeOut2") };
        music.sndLevelComplete = Music(musicObj, "LevelComplete");
        music.sndTimeOver = Music(musicObj, "TimeOver");
        music.sndGameOver = Music(musicObj, "GameOver");

        root.active = true;
    }

    /// <summary>
    /// Makes a named prefab under the holder, on the named layer, with a collider, the block
    /// component T, one body animation and one clip each for idle, move and rotate; T is Block for
    /// fruits and Gem for the gem.
    /// </summary>
    static T Fruit<T>(GameObject prefabs, string name, string layer, Block.KIND kind, GameObject dead, GameObject bomb, GameObject juice) where T : Block
    {
        GameObject go = Child(prefabs, name);
        go.layer = LayerMask.NameToLayer(layer);
        // The collider covers the 20 x 20 cell above the block's position.
        Collider collider = go.AddComponent<Collider>();
        // A centre at y 10 with a size of 20 spans y 0 to 20 and x -10 to 10 relative to the
        // object, so the box is centred on X but sits wholly above Y.
        collider.center = new Vector3(0, 10, 0);
        collider.size = new Vector3(20, 20, 20);
        T block = go.AddComponent<T>();
        block.kind = kind;
        block.aniBody = Animation(go, "Body", 1);
        block.aniClipsIdle = new AnimationClip[] { Clip("Idle", 1) };
        block.aniClipsMove = new AnimationClip[] { Clip("Move", 1) };
        block.aniClipsRotate = new AnimationClip[] { Clip("Rotate", 1) };
        block.effectDead = dead;
        block.effectBomb = bomb;
        block.effectJuice = juice;
        return block;
    }

    static GemItem Jewel(int level, float seconds, Color color, GemEffectType type)
    {
        GemItem item = new GemItem();
        // blocks is the gem minimum plus the level, so level 0 gets the minimum itself and level 1
        // gets one more; Time mode gets 3 or 5 seconds, and Classic mode gets BOMB or CLEAR_ALL.
        item.blocks = Table.MINIMUM_COUNT_OF_CHANGE_TO_GEM + level;
        item.material = new Material();
        // The names Jewel00 and Jewel01 for levels 0 and 1 match the bonus list items in
        // BuildGame.
        item.material.name = "Jewel0" + level;
        item.timeAtTimeMode = seconds;
        item.colorAtTimeMode = color;
        item.typeAtClassicMode = type;
        return item;
    }

    static BlocksByLevel NewFruit(int level, Block block)
    {
        BlocksByLevel blocks = new BlocksByLevel();
        blocks.level = level;
        blocks.blocks = new Block[] { block };
        return blocks;
    }

    static GameObject ScoreEffect(GameObject prefabs, string name)
    {
        GameObject go = Child(prefabs, name);
        // The score text is a SpriteText on the effect object itself.
        EffectScore effect = go.AddComponent<EffectScore>();
        effect.sprText = go.AddComponent<SpriteText>();
        return go;
    }

    static UILoadingLevel Loading(GameObject go, string level)
    {
        // Builds the loading UI on go: an inactive LoadingScreen panel, a LoadingText label preset
        // to "Loading", a ring sprite, both hidden, and an empty list of objects to disable.
        UILoadingLevel loading = go.AddComponent<UILoadingLevel>();
        loading.level = level;
        loading.backgroud = Panel(go, "LoadingScreen", false);
        loading.loadingPercent = Text(go, "LoadingText");
        loading.loadingPercent.Text = "Loading";
        loading.loadingPercent.Hide(true);
        loading.loadingRing = Sprite(go, "LoadingRing");
        loading.loadingRing.Hide(true);
        loading.disableObjects = new GameObject[0];
        return loading;
    }

    static GameObject Child(GameObject parent, string name)
    {
        // Every helper below goes through Child, so each new object is named and parented at once
        // and stays asleep while its root is inactive.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        // The component always goes on a new child, never on parent itself.
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>A panel that the screen print lists while it is active.</summary>
    static GameObject Panel(GameObject parent, string name, bool active)
    {
        GameObject go = Child(parent, name);
        // The Panel tag is what makes Program.Screen print a "panel:" line for the object.
        go.tag = "Panel";
        go.active = active;
        return go;
    }

    /// <summary>A title screen that UIStack slides in and out, with its buttons.</summary>
    static GameObject Page(GameObject parent, string name, params string[] buttons)
    {
        GameObject go = Child(parent, name);
        // The UIMover is what lets Program.Screen hide every page except the stack's top.
        go.AddComponent<UIMover>();
        foreach (string button in buttons) Button(go, button);
        return go;
    }

    static UIButton Button(GameObject parent, string name)
    {
        return Add<UIButton>(parent, name);
    }

    static SpriteText Text(GameObject parent, string name)
    {
        return Add<SpriteText>(parent, name);
    }

    /// <summary>A sprite on a new child, or on the object itself when name is null.</summary>
    static PackedSprite Sprite(GameObject parent, string name, params string[] animations)
    {
        PackedSprite sprite = name == null ? parent.AddComponent<PackedSprite>() : Add<PackedSprite>(parent, name);
        // Each named animation becomes a TextureAnim with 0.5 as its second argument; with no
        // names, the array is empty.
        sprite.textureAnimations = animations.Select(anim => new TextureAnim(anim, 0.5f)).ToArray();
        return sprite;
    }

    static PackedSpriteFade Background(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        // The PackedSprite goes on first because PackedSpriteFade fetches it with GetComponent
        // whenever it sets its alpha, starting in Awake.
        go.AddComponent<PackedSprite>();
        return go.AddComponent<PackedSpriteFade>();
    }

    static EffectFadeAudio Music(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        // The AudioSource comes first for the same reason: EffectFadeAudio looks it up on its own
        // object, and so does the screen print's music line.
        go.AddComponent<AudioSource>();
        return go.AddComponent<EffectFadeAudio>();
    }

    static Animation Animation(GameObject parent, string name, float length)
    {
        Animation animation = Add<Animation>(parent, name);
        // The clip takes the same name as the animation's child object.
        animation.clip = Clip(name, length);
        return animation;
    }

    static AnimationClip Clip(string name, float length)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }
}
