/*
 * Builds the game's content in code: asset prefabs registered under each level's Resources path,
 * the objects of the first scene, and the builder of the game scene. Setup runs once: it sets a
 * portrait screen, registers the assets, hands both scene builders to Host and loads the first
 * scene. The game scene wires the character, the game manager with its HUD, tutorial, dialog and
 * end panel, the level factories and the camera. The child names given here are the ones Program's
 * FindChild calls and probes look for. The helpers at the end add components, place children, size
 * colliders and set private fields by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// What Unity's prefab and scene files would hold: each level's assets, the persistent objects of
/// the first scene and the builder of "GameScene". Art is blank placeholders in world units.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// World units; floor sprites, colliders and the devider position derive from these.
    /// </summary>
    public const float FLOOR_WIDTH = 7.2f;
    public const float FLOOR_HEIGHT = 2.5f;
    public const string FIRST_SCENE = "LoadingScene";
    public const string GAME_SCENE = "GameScene";

    /// <summary>
    /// Set by the first Setup call.
    /// </summary>
    private static bool isSetUp;

    /// <summary>
    /// Registers the assets and the scenes, then loads the first scene, as the engine does at start.
    /// </summary>
    public static void Setup()
    {
        // A second call returns at once, so assets and scenes are registered only once.
        if (isSetUp)
            return;
        isSetUp = true;
        // Physics.UpdateVisibility takes the view width as 2 × orthographicSize × 720 / 1280: a
        // size of 6.4 gives a 7.2 by 12.8 view, the size of the background sprite.
        Screen.width = 720;
        Screen.height = 1280;
        // Assets are registered before any scene loads, since the scenes' scripts may load them.
        BuildLevelAssets();
        Host.RegisterScene(FIRST_SCENE, BuildFirstScene);
        Host.RegisterScene(GAME_SCENE, BuildGameScene);
        Application.LoadLevel(FIRST_SCENE);
    }

    // ASSETS
    private static void BuildLevelAssets()
    {
        // Three floor sprites, floor0 to floor2, shared by the floor and the roof.
        var floorSprites = Sprites("floor", 3, FLOOR_WIDTH, FLOOR_HEIGHT);
        var floor = Asset("Floor", "Floor");
        Add<SpriteRenderer>(floor).sprite = floorSprites[0];
        var floorScript = Add<FloorPoolScript>(floor);
        floorScript.floorSprites = floorSprites;
        floorScript.deviderSprites = Sprites("devider", 3, FLOOR_WIDTH, 0.2f);
        // Placed at half the floor height, 1.25, the top edge of the floor.
        Add<SpriteRenderer>(Child(floor, "devider", 0, FLOOR_HEIGHT / 2));

        var ground = Asset("GroundFloor", "GroundFloor");
        Add<SpriteRenderer>(ground).sprite = new Sprite("ground", FLOOR_WIDTH, FLOOR_HEIGHT);
        Add<GroundScript>(ground);
        // The street: the top of the collider is the bottom edge of the ground floor.
        Box(ground, FLOOR_WIDTH, 0.1f, -FLOOR_HEIGHT / 2 - 0.05f, false);

        var roof = Asset("RoofFloor", "RoofFloor");
        // Program's tower print names a floor "roof" by this tag.
        roof.tag = "RoofFloor";
        Add<SpriteRenderer>(roof).sprite = new Sprite("roof", FLOOR_WIDTH, 2f);
        var roofScript = Add<FloorPoolScript>(roof);
        roofScript.floorSprites = floorSprites;
        roofScript.deviderSprites = new Sprite[0];
        roofScript.roofOffset = 1f;
        Add<LevelWinCheckerScript>(roof);
        // A 0.1 high box centred at -1.05 has its top at -1.0, the bottom edge of the 2 high roof
        // sprite.
        Box(roof, FLOOR_WIDTH, 0.1f, -1.05f, false);

        // Program detects a bridge by the "Bridge8(Clone)" child.
        Add<SpriteRenderer>(Asset("Bridge", "Bridge8")).sprite = new Sprite("bridge", FLOOR_WIDTH, 0.3f);

        var window = Asset("Window", "Window");
        Add<SpriteRenderer>(window).sprite = new Sprite("window", 1f, 1.2f);
        Add<WindowPoolScript>(window);
        // Decor children must start with "Decor"; Program prints the rest of the name.
        Add<SpriteRenderer>(Child(window, "DecorChair", -0.25f, 0.3f)).sprite = new Sprite("chair", 0.4f, 0.5f);
        Add<SpriteRenderer>(Child(window, "DecorPlant", 0.25f, 0.3f)).sprite = new Sprite("plant", 0.3f, 0.5f);

        var balcony = Asset("Balcony", "Balcony");
        Add<SpriteRenderer>(balcony);
        Add<BalconyScript>(balcony).balconySprites = Sprites("balcony", 2, 1.2f, 0.3f);
        Add<BalconyPoolScript>(balcony);
        // Not a trigger, so Physics treats it as a one-way platform landed on from above.
        Box(balcony, 1.2f, 0.3f, 0, false);

        var broken = Asset("BrokenBalcony", "BrokenBalcony");
        foreach (var side in new[] { "Left", "Right" })
        {
            var half = Child(broken, side, side == "Left" ? -0.3f : 0.3f, 0);
            Add<SpriteRenderer>(half);
            // Kinematic, so the halves stay put until a script changes that.
            Add<Rigidbody2D>(half).isKinematic = true;
        }
        var brokenScript = Add<BrokenBalconyScript>(broken);
        brokenScript.leftSprites = Sprites("brokenLeft", 2, 0.6f, 0.3f);
        brokenScript.rightSprites = Sprites("brokenRight", 2, 0.6f, 0.3f);
        // A trigger, so Physics reports entry and exit instead of a landing.
        Box(broken, 1.2f, 0.3f, 0, true);
        Add<BalconyPoolScript>(broken);

        Add<JetPackPowerUpScript>(PowerUp("JetPack", 0.6f, 0.6f, 0.6f));
        var drone = PowerUp("Drone", 0.8f, 0.5f, 0.6f);
        Add<DronePowerUpScript>(drone);
        // Its sound is tied to OnBecameVisible, which Physics.UpdateVisibility sends as the drone
        // enters the view.
        Add<PlaySoundOnBecameVisible>(drone).sound = SoundType.DroneSound;
        Add<KeyPowerUpScript>(PowerUp("Key", 0.4f, 0.4f, 0.6f));

        var birds = PowerUp("Birds", 1.2f, 0.6f, 0.8f);
        Add<MovingItemScript>(birds).moveSpeed = 0.005f;
        var flock = Add<BirdsItem>(birds);
        // Three birds, all placed at the flock's origin.
        for (var i = 1; i <= 3; i++)
            flock.birds.Add(Child(birds, "Bird" + i, 0, 0));
        Add<BirdCollisionScript>(birds);
        Add<PlayBirdsSound>(birds);

        var people = PowerUp("People", 1f, 1f, 0.6f);
        Add<Animator>(people);
        Add<PeopleThrowingScript>(people);

        var cloud = PowerUp("Cloud", 3.6f, 1f, 1f);
        Add<CloudMovingScript>(cloud).moveSpeed = 0.01f;
        var cloudScript = Add<CloudCollisionScript>(cloud);
        cloudScript.slowMoKoef = 0.5f;
        // Slow motion at half speed for 2 seconds.
        cloudScript.slowMoSeconds = 2f;

        var background = new Sprite("background", FLOOR_WIDTH, 12.8f);
        var clouds = new Sprite("clouds", FLOOR_WIDTH, 6f);
        // Every level shares the same background and cloud sprites.
        for (var level = 1; level <= LevelsPanelManagerScript.LEVELS_COUNT; level++)
        {
            Resources.Add("Level" + level + "/background", background);
            Resources.Add("Level" + level + "/clouds", clouds);
        }
    }

    private static GameObject PowerUp(string name, float width, float height, float yOffset)
    {
        // Power-ups live under "PowerUps/", each with a trigger box the size of its sprite.
        var powerUp = Asset("PowerUps/" + name, name);
        Add<SpriteRenderer>(powerUp).sprite = new Sprite(name, width, height);
        Add<PowerUpPoolScript>(powerUp).yOffset = yOffset;
        Box(powerUp, width, height, 0, true);
        return powerUp;
    }

    /// <summary>A prefab, the same for each level, under "Level&lt;n&gt;/&lt;path&gt;".</summary>
    private static GameObject Asset(string path, string name)
    {
        // One prefab object under every level's path, such as "Level1/Floor", "Level2/Floor", so a
        // change to it shows in all levels.
        var prefab = new GameObject(name);
        for (var level = 1; level <= LevelsPanelManagerScript.LEVELS_COUNT; level++)
            Resources.Add("Level" + level + "/" + path, prefab);
        return prefab;
    }

    private static Sprite[] Sprites(string name, int count, float width, float height)
    {
        // Names carry their index: Sprites("floor", 3, …) gives floor0, floor1, floor2.
        return Enumerable.Range(0, count).Select(i => new Sprite(name + i, width, height)).ToArray();
    }

    // THE FIRST SCENE: the objects that DontDestroyOnLoad keeps
    private static void BuildFirstScene()
    {
        var birdsSource = new GameObject("BirdsSource");
        Add<AudioSource>(birdsSource);
        Add<BirdsAudioManager>(birdsSource).sound = SoundType.Birds;

        var audio = Add<AudioManager>(new GameObject("AudioManager"));
        audio.masterMixer = new AudioMixer("Master");
        audio.musicMixer = new AudioMixerGroup("Music");
        audio.soundMixer = new AudioMixerGroup("Sound");
        audio.backgroundMusics = new[] { Clip("music", 60) };
        // One 1 s clip per SoundType value, named after the value.
        audio.sounds = Enum.GetValues(typeof(SoundType)).Cast<SoundType>()
            .Select(s => new AudioManager.AudioClipItem { soundType = s, clip = Clip(s.ToString(), 1) }).ToArray();
        audio.musicSource = Add<AudioSource>(Child(audio.gameObject, "Music", 0, 0));
        audio.birdsSource = birdsSource;

        Add<NotificationManager>(new GameObject("NotificationManager"));

        var fonts = Add<FontsController>(new GameObject("FontsController"));
        foreach (var name in new[] { "Arabic", "Chinese", "Japanese", "Korean", "UkraineAndRus", "Default" })
            Set(fonts, name, new Font(name));
    }

    private static AudioClip Clip(string name, int seconds)
    {
        // 44100 × seconds mono samples at 44100 Hz, not streamed, so the clip lasts the given
        // seconds.
        return AudioClip.Create(name, 44100 * seconds, 1, 44100, false);
    }

    // GAME SCENE
    private static void BuildGameScene()
    {
        // The Player tag is how Physics and Program find the character; layer 20 is not the layer
        // 19 that Physics lets through platforms.
        var character = new GameObject("Character") { tag = "Player", layer = 20 };
        Add<SpriteRenderer>(character).sprite = new Sprite("character", 0.6f, 1f);
        Add<Rigidbody2D>(character);
        // A 1 high box offset by 0.5 spans 0 to 1 above the position, so the position is the feet.
        Box(character, 0.6f, 1f, 0.5f, false);
        Add<Animator>(character);
        var powerUps = Add<CharacterPowerUpsScript>(character);
        powerUps.jetPackVelocity = 6;
        powerUps.jetPackFloors = 3;
        powerUps.droneVelocity = 5;
        powerUps.droneFloors = 2;
        var characterScript = Add<CharacterScript>(character);

        var manager = Add<GameManagerScript>(new GameObject("GameManager"));
        // gameManager is a private serialized field, so it is set by reflection.
        Set(characterScript, "gameManager", manager);
        var canvas = new GameObject("Canvas");
        manager.pausePanel = Child(canvas, "PausePanel", 0, 0);
        // Pause panel, tutorial and lives dialog start hidden; Program reads them through
        // activeSelf.
        manager.pausePanel.SetActive(false);
        manager.gameHUDPanel = Child(canvas, "HUD", 0, 0);
        manager.timeText = Add<Text>(Child(manager.gameHUDPanel, "TimeText", 0, 0));
        manager.healthText = Add<Text>(Child(manager.gameHUDPanel, "LivesText", 0, 0));
        var keys = Child(manager.gameHUDPanel, "Keys", 0, 0);
        // Three key images; Program's HUD keys probe prints one mark for each.
        for (var i = 1; i <= 3; i++)
            Add<Image>(Child(keys, "Key" + i, 0, 0));
        manager.keysGUIScript = Add<KeysGUIControllerScript>(keys);
        manager.keysGUIScript.keyEmpty = new Sprite("keyEmpty", 0.4f, 0.4f);
        manager.keysGUIScript.keyFilled = new Sprite("keyFilled", 0.4f, 0.4f);
        var tutorial = Child(canvas, "Tutorial", 0, 0);
        tutorial.SetActive(false);
        manager.tutorialPanel = Add<TutorialTableScript>(tutorial);
        manager.tutorialPanel.gameManager = manager;
        var dialog = Child(canvas, "MonetizationDialog", 0, 0);
        dialog.SetActive(false);
        manager.monetizationDialog = Add<MonetizationDialog>(dialog);

        var endPanel = Child(new GameObject("EndCanvas"), "EndPanel", 0, 0);
        var panel = Child(endPanel, "Panel", 0, 0);
        for (var i = 1; i <= 3; i++)
            Add<Image>(Child(panel, "Key" + i, 0, 0));
        Add<Text>(Child(panel, "TitleText", 0, 0));
        Add<Text>(Child(panel, "ScoreText", 0, 0));
        // These child names are the ones Program's FindChild calls look for, so renaming one
        // breaks those lookups.
        Child(Child(endPanel, "ButtonsPanel", 0, 0), "NextButton", 0, 0);
        manager.endGamePanel = Add<FinishLevelScript>(endPanel);
        manager.endGamePanel.lockedKey = manager.keysGUIScript.keyEmpty;
        // The end panel shares the HUD's key sprites, so Program counts lit keys by comparing
        // against unlockedKey.
        manager.endGamePanel.unlockedKey = manager.keysGUIScript.keyFilled;
        // Reflection matches field names case-sensitively, so these strings must equal the
        // script's field names.
        Set(manager.endGamePanel, "ScoreLabel", Child(endPanel, "ScoreLabel", 0, 0));
        Set(manager.endGamePanel, "TimeLabel", Child(endPanel, "TimeLabel", 0, 0));
        Set(manager.endGamePanel, "statusLabel", Add<Text>(Child(endPanel, "StatusLabel", 0, 0)));

        // CharacterScript.Init finds the floor factory by this tag.
        var factory = new GameObject("LevelFactory") { tag = "LevelFactory" };
        var floorFactory = Add<FloorFactory>(factory);
        floorFactory.bottomCullingOffset = 1.5f;
        Set(Add<WindowFactory>(factory), "bottomYOffset", -0.35f);
        Add<PowerUpFactory>(factory);

        // The MainCamera tag is what Camera.main finds, which CharacterScript and Physics rely on.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        Add<Camera>(camera);
        Add<SpriteRenderer>(Child(camera, "Background", 0, 0));
        var cameraScript = Add<CameraScript>(camera);
        cameraScript.playerTransform = character.transform;
        cameraScript.floorFactory = floorFactory;
        // The clouds renderer is a separate object, not a camera child.
        cameraScript.cloudSprite = Add<SpriteRenderer>(new GameObject("Clouds"));
    }

    // HELPERS
    public static T Add<T>(GameObject gameObject) where T : Component
    {
        return gameObject.AddComponent<T>();
    }

    public static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        // The position is local, relative to the parent.
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    private static void Box(GameObject gameObject, float width, float height, float y, bool isTrigger)
    {
        var box = Add<BoxCollider2D>(gameObject);
        box.size = new Vector2(width, height);
        // Only the vertical offset is set; isTrigger decides whether Physics reports entry and
        // exit or treats the box as a platform.
        box.offset = new Vector2(0, y);
        box.isTrigger = isTrigger;
    }

    /// <summary>Sets a field as the inspector does, a [SerializeField] private one included.</summary>
    public static void Set(object target, string field, object value)
    {
        // If no field of that name exists, GetField returns null and SetValue throws
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
