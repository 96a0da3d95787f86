// The host's part: the two scenes of the build, put together as the Unity editor would hold them.
// Every object is a plain placeholder with the components and children the game's scripts look up;
// there is no art. Prefabs are templates outside the scene.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes from code, registers them with Host as build indices 0 and 1, and
/// loads the first. BuildLoading makes only a loader and a loading text. BuildGame makes the prefab
/// templates, five environments, audio, the track, the UI screens, the player, four rivals, the two
/// shop lists and the GameManager, and it hands each part to the scripts through their public
/// fields. Buttons, Sensitivity and NameField are read by Program; they stay null until the game
/// scene is built, which is why Program checks them. Buttons maps each command name to its button
/// object and to a handler that first runs GameManager.ButtonClick.
/// </summary>
public static class Scenes
{
    /// <summary>The buttons of the game scene by command name, with the handlers a scene wires.</summary>
    public static Dictionary<string, (GameObject button, Action click)> Buttons;
    public static GameObject Canvas;
    public static Slider Sensitivity;
    public static TextMeshProUGUI NameField;
    public static GameObject NameEditor;

    /// <summary>
    /// Parallel to CharacterTypes: index i pairs a shop name with the voice type of its model, and
    /// characterCost below holds one price per index, nine in all.
    /// </summary>
    public static readonly string[] CharacterNames = { "Surfer Sam", "Surfer Sue", "Robo", "Zed", "Captain", "Diver Dee", "Mecha", "Ghoul", "Lifeguard" };
    static readonly CharacterType[] CharacterTypes = { CharacterType.Male, CharacterType.Female, CharacterType.Robot, CharacterType.Zombie, CharacterType.Male, CharacterType.Female, CharacterType.Robot, CharacterType.Zombie, CharacterType.Male };

    /// <summary>Registers both scenes and loads the loading scene, as a build starts.</summary>
    public static void Start()
    {
        // The builders are passed here, not called; the index is the one LoadScene takes.
        Host.AddScene(0, BuildLoading);
        Host.AddScene(1, BuildGame);
        Host.LoadScene(0);
    }

    /// <summary>
    /// Parenting happens before SetActive. An object made with active false hides all its children
    /// in activeInHierarchy, which is how the hidden screens hide their texts and buttons.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
            g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The text sits on a new child named as given, so hiding that child or any parent hides the
    /// text for Program.
    /// </summary>
    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static BoxCollider Box(GameObject g, Vector3 center, Vector3 size, bool trigger = false)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A blank asset: a sprite, sound clip or material known only by its name.</summary>
    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // The new() constraint allows the blank construction; only the name is set, which is all
        // Program prints of a sprite.
        T asset = new T();
        asset.name = name;
        return asset;
    }

    static GameObject Template(GameObject g)
    {
        return Host.MakeTemplate(g);
    }

    public static void BuildLoading()
    {
        GameObject canvas = Make("Loading canvas");
        Make("Level loader").AddComponent<LevelLoader>();
        Text("Loading text", canvas).gameObject.AddComponent<LoadingText>();
    }

    public static void BuildGame()
    {
        // Prefabs
        GameObject[] characters = new GameObject[CharacterNames.Length];
        // Each character model is built without a parent and passed through Host.MakeTemplate; the
        // rivals and GameManager get this array in CharacterNames order.
        for (int i = 0; i < characters.Length; i++)
            characters[i] = Template(Character(CharacterNames[i], CharacterTypes[i], null));
        GameObject jump = Make("End jump");
        jump.AddComponent<Animator>().enabled = false;
        Template(jump);
        GameObject crown = Make("Crown");
        Crown crownScript = crown.AddComponent<Crown>();
        crownScript.posOffset = new Vector3(0, 1.2f, 0);
        crownScript.flyOffset = new Vector3(0, 1.5f, 0);
        crownScript.rotSpeed = 90;
        Template(crown);
        GameObject coin = Make("Coin");
        coin.tag = "Coin";
        Box(coin, Vector3.zero, new Vector3(1, 1, 1), true);
        Template(coin);
        GameObject form = Make("Cross-section");
        // Seven edges at -90, -60 and so on up to 90 degrees trace a half circle of radius 3.6
        // whose lowest point is the origin: a = 0 gives (0, 0), a = 30 about (1.8, 0.48), a = 90
        // (3.6, 3.6). The radius equals the player's playerPosOffset and the drop of its collider
        // centre.
        for (int a = -90; a <= 90; a += 30)
            Make("Edge " + a, form).transform.localPosition = new Vector3(3.6f * Mathf.Sin(a * Mathf.Deg2Rad), 3.6f - 3.6f * Mathf.Cos(a * Mathf.Deg2Rad), 0);
        Template(form);

        // Environments: a start in the scene and a finish prefab for each, named as EnviromentType
        EnviromentObjects[] enviroments = new EnviromentObjects[5];
        List<RoadObject> roadObjects = new List<RoadObject>();
        // The coin row is the one road object marked for every environment.
        RoadObject coins = new RoadObject(coin, true, 5, false);
        coins.name = "Coin";
        coins.enviromentType = EnviromentType.All;
        coins.PosOffset = new Vector3(0, .5f, 0);
        roadObjects.Add(coins);
        string[] props = { "Palm", "Cactus", "Iceberg", "Pine", "Lava rock" };
        for (int i = 0; i < 5; i++)
        {
            // Casting 0 to 4 gives Tropical to Volcano, so All gets no start or finish.
            string name = ((EnviromentType)i).ToString();
            // Starts stay in the scene, inactive; each finish becomes a template holding a Pool
            // child.
            GameObject start = Make(name + " start", null, false);
            GameObject finish = Make(name + " finish");
            Make("Pool", finish);
            enviroments[i] = new EnviromentObjects(name, start, Template(finish));
            // props[i] belongs to environment i; it spins about the up axis at speed 20 and
            // becomes an island road object for that environment only.
            GameObject prop = Make(props[i]);
            FentelioMagickySkript spin = prop.AddComponent<FentelioMagickySkript>();
            spin.hasToRotate = true;
            spin.rotation = Vector3.up;
            spin.rotationSpeed = 20;
            RoadObject island = new RoadObject(Template(prop), true, 15, false);
            island.name = props[i];
            island.enviromentType = (EnviromentType)i;
            island.isIsland = true;
            island.ignoreOtherObjects = true;
            island.RandomPos = true;
            island.Range = new Vector2(-60, 60);
            island.minRange = 20;
            roadObjects.Add(island);
        }

        // Camera, event system, sound
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        FollowPlayer follow = camera.AddComponent<FollowPlayer>();
        Make("EventSystem").AddComponent<EventSystem>();
        AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
        List<Sound> sounds = new List<Sound>();
        // The helper registers a Sound whose clip is a blank asset of the same name and returns
        // that name, so one call both adds a sound and fills a name array.
        Func<string, bool, bool, string> sound = (name, loop, oneShot) =>
        {
            sounds.Add(new Sound { name = name, clip = Asset<AudioClip>(name), volume = 1, pitch = 1, loop = loop, playOneShot = oneShot });
            return name;
        };
        sound("Main", true, false);
        sound("Button", false, true);
        sound("Kladka", false, true);
        // Each voice set holds two names, such as 'Kill male 1' and 'Kill male 2', both registered
        // as one-shot sounds.
        Func<string, string[]> lines = prefix => new[] { sound(prefix + " 1", false, true), sound(prefix + " 2", false, true) };
        audio.maleSounds = lines("Kill male");
        audio.femaleSounds = lines("Kill female");
        audio.robotSounds = lines("Kill robot");
        audio.zombieSounds = lines("Kill zombie");
        audio.selectMale = lines("Select male");
        audio.selectFemale = lines("Select female");
        audio.selectRobot = lines("Select robot");
        audio.selectZombie = lines("Select zombie");
        // The array is taken after every lines call, so it holds all sixteen voice sounds next to
        // Main, Button and Kladka.
        audio.sounds = sounds.ToArray();

        // The track
        PathCreator path = Make("PathCreator").AddComponent<PathCreator>();
        path.numberOfPointsInCurve = 20;
        path.PathLenght = 6;
        path.slope = .1f;
        path.roadMat = new[] { Asset<Material>("Road blue"), Asset<Material>("Road yellow") };
        path.waterMaterial = Asset<Material>("Water");
        path.roadWidth = 4;
        path.roadWidthPoints = 6;
        path.finishAngles = Vector3.zero;
        path.finshObjPosOffset = new Vector3(0, 0, 5);
        path.FormParent = form;
        path.waterVertexPos = new Vector2(1, 5);
        path.RoadObjectsDestroyHeight = -100;
        path.roadObejcts = roadObjects.ToArray();
        MoveMaterial water = Make("Water mover").AddComponent<MoveMaterial>();
        // The mover gets the same Material object that the path uses for its water, so it has to
        // come after path.waterMaterial is set.
        water.material = path.waterMaterial;
        water.textureMoveSpeed = new Vector2(0, 1);
        water.scrollSpeed = .1f;
        GameObject seeStart = Make("Start gate");
        // A solid box 8 wide and 4 high, centred 2 up, so its bottom lies at the gate's origin.
        Box(seeStart, new Vector3(0, 2, 0), new Vector3(8, 4, 1));
        GameObject gayzir = Make("Geyser");
        gayzir.tag = "Gayzir";
        gayzir.transform.position = new Vector3(12, 0, 20);
        gayzir.AddComponent<AudioSource>().clip = Asset<AudioClip>("Geyser");
        gayzir.AddComponent<MuteOnLoad>();

        // UI
        Canvas = Make("Canvas");
        GameObject secondary = Make("Secondary canvas", Canvas);
        TextMeshProUGUI credits = Text("Credits", secondary);
        GameObject startScreen = Make("Start screen", Canvas);
        Animator startAnimator = startScreen.AddComponent<Animator>();
        GameObject hud = Make("Race screen", Canvas, false);
        TextMeshProUGUI coinText = Text("Coins", hud);
        TextMeshProUGUI killText = Text("Kills", hud);
        GameObject settings = Make("Settings screen", Canvas, false);
        settings.AddComponent<Animator>();
        Sensitivity = Make("Sensitivity", settings).AddComponent<Slider>();
        // The slider starts at 0.5, which halves every drag in PlayerController.GetDrag until a
        // 'slider' command changes it.
        Sensitivity.value = .5f;
        GameObject pause = Make("Pause screen", Canvas, false);
        GameObject result = Make("Result screen", Canvas, false);
        result.AddComponent<Animator>();
        TextMeshProUGUI collectText = Text("Reward", result);
        TextMeshProUGUI resultKills = Text("Knock-outs", result);
        GameObject gameOver = Make("Game over screen", Canvas, false);
        gameOver.AddComponent<Animator>();
        GameObject select = Make("Select screen", Canvas, false);
        GameObject rArrow = Make("Right arrow", select);
        GameObject lArrow = Make("Left arrow", select);
        NameEditor = Make("Name editor", select);
        NameField = Text("Name field", NameEditor);
        TextMeshProUGUI nameLabel = Text("Name", NameEditor);
        GameObject unlock = Make("Unlock window", Canvas, false);
        TextMeshProUGUI price = Text("Price", unlock);
        GameObject fade = Make("Fade screen", Canvas, false);
        fade.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        // Four rival name labels; their count also sets how many rivals are built below.
        GameObject[] labels = new GameObject[4];
        for (int i = 0; i < labels.Length; i++)
            labels[i] = Text("Rival name " + i, Canvas).gameObject;

        // The player and the rivals
        GameObject player = Make("Player");
        player.tag = "Player";
        // The collider's centre is 3.6 below the object, the same distance playerPosOffset lifts
        // the player above its path point, so the box sits down at the track.
        Box(player, new Vector3(0, -3.6f, .23f), new Vector3(1.2f, 1.5f, 2));
        // The model must be the first child: PlayerController casts its ray from GetChild(0), and
        // Program prints that child's name as the character.
        Character("Model", CharacterType.Male, player);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.sensitivity = Sensitivity;
        controller.playerPosOffset = 3.6f;
        controller.acceleration = 1;
        // Update caps movementSpeed at twice this, 69.
        controller.maxMovementSpeed = 34.5f;
        controller.rotationSmoothness = .1f;
        controller.collisionRotationSpeed = 1;
        controller.rotSensitivity = 150;
        controller.rotationSmoothing = 8;
        // A racer thrown off rises at 2 while flight takes away 5 a second, so it starts falling
        // after 0.4 seconds; it lands within 4 across of a path point, and dropping more than 15
        // below the closest point ends the game.
        controller.jumpVelocity = 2;
        controller.landDistance = 4;
        controller.resetHeight = 15;
        controller.rayLength = 4;
        player.AddComponent<JumpController>();
        follow.player = player.transform;
        follow.posOffset = new Vector3(0, 3, -9);
        follow.lookOffset = new Vector3(0, -2, 0);
        follow.rotationSmoothnes = 5;
        follow.startPos = new Vector3(0, 8, -15);
        follow.startRot = new Vector3(15, 0, 0);
        follow.endPos = new Vector3(0, 6, -12);
        follow.endRot = Vector3.zero;
        follow.moveStartSpeed = 1;
        follow.charPosOffset = new Vector3(0, 1, -6);
        follow.sellectSnapSpeed = 3;
        // Rivals mirror the player with playerPosOffset 3.5 and a collider centre 3.5 below them;
        // each starts with a Male model as its first child, whose type picks the kill voice, and
        // with the name '0'.
        for (int i = 0; i < labels.Length; i++)
        {
            GameObject enemy = Make("Rival " + i);
            enemy.tag = "Enemy";
            Box(enemy, new Vector3(0, -3.5f, 0), new Vector3(1.2f, 1.5f, 2));
            Character("Model", CharacterType.Male, enemy);
            EnemyController rival = enemy.AddComponent<EnemyController>();
            rival.enemyName = "0";
            rival.playerPosOffset = 3.5f;
            rival.acceleration = 1;
            rival.collisionRotationSpeed = 1;
            rival.rotationSmoothness = .1f;
            rival.resetHeight = 15;
            rival.rotSensitivity = 50;
            rival.maxRotationDistance = 10;
            rival.rotationSmoothing = 1;
            rival.characters = characters;
            rival.endPlayerJump = jump;
        }

        // The two shop lists, tagged so CharacterSellect finds them
        CharacterSellect characterList = Shop("Characters", "CharacterSelect", CharacterNames, new Vector3(200, 0, 0), select, rArrow, lArrow);
        string[] enviromentNames = Enum.GetNames(typeof(EnviromentType));
        // enviromentNames[..5] drops All, the sixth name, so the shop lists only the five
        // environments that have objects.
        CharacterSellect enviromentList = Shop("Enviroments", "EnviromentSelect", enviromentNames[..5], new Vector3(200, 0, 40), select, rArrow, lArrow);

        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        gm.ResultScreen = result;
        gm.killedPlayerResultText = resultKills;
        gm.startScreenObj = startScreen;
        gm.collectText = collectText;
        gm.characterSellectScreen = select;
        // The select button is made here rather than with Button and joins the table under
        // 'select' further down; its Image sprite is what Program reports.
        Image buy = Make("Select", select).AddComponent<Image>();
        buy.gameObject.AddComponent<Button>();
        gm.buyButton = buy;
        gm.selectButtonText = Text("Select text", buy.gameObject);
        gm.gameCreditText = credits;
        gm.gameStartScreen = hud;
        gm.enemyNamesObj = labels;
        gm.namePlacementOffset = new Vector3(0, 2, 0);
        gm.greenButton = Asset<Sprite>("Green button");
        gm.greyButton = Asset<Sprite>("Grey button");
        gm.unlockWindow = unlock;
        gm.WindowCoinCost = price;
        gm.gameOverScreen = gameOver;
        gm.playerName = nameLabel;
        gm.editedPlayerName = NameField;
        gm.startScreenAnimator = startAnimator;
        gm.settingsScreenObj = settings;
        gm.soundEnabled = Asset<Sprite>("Sound on");
        gm.soundDisabled = Asset<Sprite>("Sound off");
        gm.pauseScreen = pause;
        gm.colectedCoinsText = coinText;
        gm.secondaryCanvas = secondary;
        gm.fadeScreen = fade;
        gm.player = player;
        gm.characters = characters;
        gm.seeStartObject = seeStart;
        gm.enemyStartDist = 5;
        gm.killedPlayersTxt = killText;
        gm.crownObject = crown;
        gm.enviromentSelect = enviromentList;
        // Prices by index: enviromentCost holds one per environment and characterCost one per
        // CharacterNames entry, and index 0 of each costs 0.
        gm.enviromentCost = new[] { 0, 150, 250, 350, 500 };
        gm.enviromentObjects = enviroments;
        gm.characterSelect = characterList;
        gm.characterCost = new[] { 0, 100, 150, 200, 250, 300, 400, 500, 600 };

        Buttons = new Dictionary<string, (GameObject, Action)>();
        // Each button becomes a child of the screen given, so Program's press refuses it while
        // that screen is hidden.
        Button("settings", startScreen, gm.StartSettings);
        Button("characters", startScreen, () => characterList.StartSellecting(true));
        Button("environments", startScreen, () => enviromentList.StartSellecting(false));
        Button("close-settings", settings, gm.EndSettings);
        GameObject soundButton = Button("sound", settings, gm.SoundSet);
        soundButton.AddComponent<Image>();
        gm.soundButton = soundButton.GetComponent<Button>();
        Button("pause", hud, gm.Pause);
        Button("continue", pause, gm.Continue);
        Button("new-game", pause, gm.NewGame);
        Button("collect", result, gm.CollectCoins);
        Button("retry", gameOver, gm.RetryNewGame);
        // The list is chosen when the button is clicked, so the one back button closes whichever
        // shop is open.
        Button("back", select, () => (characterList.isSelecting ? characterList : enviromentList).StopSelecting());
        Buttons["select"] = (buy.gameObject, gm.SelectCharacter);
        Button("close-window", unlock, gm.CloseUnlockWindow);
        // The keys are copied first, so the dictionary is not being enumerated while its entries
        // are replaced; click is declared inside the loop, so each wrapper calls its own handler.
        foreach (string name in new List<string>(Buttons.Keys))
        {
            (GameObject button, Action click) = Buttons[name];
            Buttons[name] = (button, () => { gm.ButtonClick(); click(); });
        }
    }

    /// <summary>A character model: what the racers and the shop look up on it.</summary>
    static GameObject Character(string name, CharacterType type, GameObject parent)
    {
        // A trigger box half a unit across plus five named parts; the PlayerKillManager type picks
        // the kill voice when this model's racer is knocked off.
        GameObject c = Make(name, parent);
        c.AddComponent<PlayerKillManager>().characterType = type;
        c.AddComponent<Animator>();
        Box(c, Vector3.zero, new Vector3(.5f, .5f, .5f), true);
        foreach (string part in new[] { "Body", "Board", "Trail left", "Trail right", "Boost" })
            Make(part, c);
        return c;
    }

    static GameObject Button(string name, GameObject screen, Action click)
    {
        // Registering a name that is already in the table replaces the earlier entry.
        GameObject button = Make(name, screen);
        button.AddComponent<Button>();
        Buttons[name] = (button, click);
        return button;
    }

    static CharacterSellect Shop(string name, string tag, string[] items, Vector3 position, GameObject screen, GameObject rArrow, GameObject lArrow)
    {
        // Each item becomes a child named after it, with a Model child; the list's position keeps
        // the two shops apart, at x 200 with z 0 and z 40.
        GameObject list = Make(name);
        list.tag = tag;
        list.transform.position = position;
        foreach (string item in items)
            Make("Model", Make(item, list));
        CharacterSellect shop = list.AddComponent<CharacterSellect>();
        shop.positionOffset = 3;
        shop.characterSelectUI = screen;
        shop.rArrow = rArrow;
        shop.lArrow = lArrow;
        shop.editName = NameEditor;
        return shop;
    }
}
