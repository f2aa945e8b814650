// The example's scenes: engine scenes are not written, so MenuScene and GamePlayScene are built here from the game's own
// classes, with the objects that each script's fields need.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Layer 8 holds every enemy prefab, set in Prefab; BuildGamePlay turns it into the player's
    /// mask as 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int EnemyLayer = 8;
    /// <summary>
    /// Layer 9 holds the terrain collider; the player's terrain mask is 1 &lt;&lt; 9 = 512.
    /// </summary>
    const int TerrainLayer = 9;

    /// <summary>
    /// Both builders must be registered before either name is loaded. The engine looks the name up
    /// in its scene dictionary when the level loads, and that lookup throws for an unregistered
    /// name.
    /// </summary>
    public static void Register()
    {
        // These strings are the keys the level-loading calls must use exactly; registering a name
        // again replaces its builder.
        Engine.Register("MenuScene", BuildMenu);
        Engine.Register("GamePlayScene", BuildGamePlay);
    }

    /// <summary>
    /// Creates a named object under an optional parent, with no local rotation. Because the local
    /// position is set after the parent, the offset is taken relative to that parent. While a scene
    /// is being built, SetActive only records the flag. Awake and OnEnable come once the builder
    /// returns, and only for objects then active in the hierarchy.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Same as the full overload, placed at the parent's origin.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        return Make(name, parent, Vector3.zero, active);
    }

    /// <summary>
    /// The label gets its own child object, so several labels can share one parent. The text
    /// defaults to empty for labels that scripts fill in later.
    /// </summary>
    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(string name, Transform parent, string spriteName)
    {
        UISprite sprite = Make(name, parent).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// Each button gets its own child object. The click handler is bound at build time, so the
    /// MenuClickHandler or GameplayClickHandler it points at must already exist.
    /// </summary>
    static UIButton Button(string name, Transform parent, Action handler)
    {
        UIButton button = Make(name, parent).AddComponent<UIButton>();
        button.onClick.Add(handler);
        return button;
    }

    /// <summary>
    /// Adds an Animation with one clip per name and length pair. For example, ("Run", 0.8f) gives a
    /// clip named "Run" that is 0.8 s long. The clip names are the strings the scripts' anim-name
    /// fields refer to.
    /// </summary>
    static Animation Clips(GameObject go, params (string name, float length)[] clips)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (var clip in clips) animation.AddClip(new AnimationClip(clip.name, clip.length));
        return animation;
    }

    /// <summary>
    /// The clip is attached but not played on wake; a script has to start it.
    /// </summary>
    static AudioSource Sound(GameObject go, string clip, float length)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, length);
        source.playOnAwake = false;
        return source;
    }

    static void BuildMenu()
    {
        // Menu, its sound and the click handler share the "UI" object. The handler receives the
        // menu directly, and every button below binds to the handler's methods.
        GameObject ui = Make("UI");
        Menu menu = ui.AddComponent<Menu>();
        Sound(ui, "Upgrade", 0.5f);
        MenuClickHandler click = ui.AddComponent<MenuClickHandler>();
        click.menu = menu;
        // The four offsets are where off-screen submenus sit; only the X values are used for
        // placement here. The main menu sits at the origin, kills and upgrades wait 1200 to the
        // left, and adventures, battles and loading wait 1200 to the right.
        menu.XNegValue = -1200f;
        menu.XPosValue = 1200f;
        menu.YNegValue = -800f;
        menu.YPosValue = 800f;

        // Each submenu transform is stored on Menu and also kept in a local, so the controls below
        // can be parented to it.
        Transform main = menu.mainMenuTransform = Make("MainMenu", ui.transform).transform;
        Transform kills = menu.killsMenuTransform = Make("KillsMenu", ui.transform, new Vector3(menu.XNegValue, 0f, 0f)).transform;
        Transform upgrades = menu.upgradesMenuTransform = Make("UpgradesMenu", ui.transform, new Vector3(menu.XNegValue, 0f, 0f)).transform;
        Transform adventures = menu.adventuresMenuTransform = Make("AdventuresMenu", ui.transform, new Vector3(menu.XPosValue, 0f, 0f)).transform;
        Transform battles = menu.battlesMenuTransform = Make("BattlesMenu", ui.transform, new Vector3(menu.XPosValue, 0f, 0f)).transform;
        menu.loadingMenuTransform = Make("LoadingMenu", ui.transform, new Vector3(menu.XPosValue, 0f, 0f)).transform;
        Label("Loading", menu.loadingMenuTransform, "Loading...");

        menu.totalKillsLabel = Label("TotalKills", main);
        menu.availableCurrencyLabel = Label("Meat", main);
        menu.totalCurrencyLabel = Label("TotalMeat", main);
        Button("WildPlay", main, click.WildPlayClicked);
        Button("Adventures", main, click.AdventuresClicked);
        Button("Battles", main, click.BattlesClicked);
        Button("Upgrades", main, click.UpgradesClicked);
        Button("Kills", main, click.KillsClicked);

        // In the order of GameController.GetEnemyTypeNumber: 1 rabbit .. 9 lion.
        string[] animals = { "Rabbit", "Gazelle", "Zebra", "Warthog", "Hyena", "Rhino", "Elephant", "Cheetah", "Lion" };
        // Labels are created in the array's order, so index 0 is the rabbit counter and index 8
        // the lion counter. Reordering the names would misplace every count.
        menu.killCounterLabels = animals.Select(a => Label(a + "Kills", kills)).ToArray();
        Button("KillsBack", kills, click.KillsBackClicked);

        // Each upgrade stat gets a group of ten bar objects from Bars.
        menu.strengthBarGroup = Bars("StrengthBars", upgrades);
        menu.speedBarGroup = Bars("SpeedBars", upgrades);
        menu.staminaBarGroup = Bars("StaminaBars", upgrades);
        // The price label is a child of its upgrade button, so it moves and hides with that
        // button.
        menu.strengthUpgradePriceLabel = Label("Price", Button("StrengthUpgrade", upgrades, click.StrengthUpgradeClicked).transform);
        menu.speedUpgradePriceLabel = Label("Price", Button("SpeedUpgrade", upgrades, click.SpeedUpgradeClicked).transform);
        menu.staminaUpgradePriceLabel = Label("Price", Button("StaminaUpgrade", upgrades, click.StaminaUpgradeClicked).transform);
        menu.rewardVideoLabel = Label("Reward", Button("ShowRewardedVideo", upgrades, click.ShowRewardedVideo).transform);
        Button("UpgradesBack", upgrades, click.UpgradesBackClicked);

        // The popup starts inactive, so its scripts are not woken at load but only when the popup
        // is first activated.
        menu.upgradesPopup = Make("Popup", ui.transform, false).AddComponent<Popup>();
        menu.upgradesPopup.messageLabel = Label("Message", menu.upgradesPopup.transform);
        Button("UpgradesPopup", menu.upgradesPopup.transform, click.UpgradesPopupClicked);

        menu.levelButtons = Make("LevelButtons", adventures).transform;
        // One button is made per adventure, numbered 1 to Controller.maxAdventures. All of them
        // share the single LevelButtonClicked handler. Each also gets a LevelButton holding its
        // number label, a lock sprite and three star sprites named Star1 to Star3.
        for (int i = 1; i <= Controller.maxAdventures; i++)
        {
            UIButton button = Button("LevelButton_" + i, menu.levelButtons, click.LevelButtonClicked);
            LevelButton level = button.gameObject.AddComponent<LevelButton>();
            level.numberLabel = Label("Number", button.transform);
            level.lockSprite = Sprite("Lock", button.transform, "Lock");
            level.starSprites = Enumerable.Range(1, 3).Select(s => Sprite("Star" + s, button.transform, "Star")).ToArray();
        }
        Button("AdventuresBack", adventures, click.AdventuresBackClicked);

        // One button per handler is made, named Battle1 to Battle6, so the battle count comes from
        // this array's length.
        Action[] battleHandlers = { click.Battle1Clicked, click.Battle2Clicked, click.Battle3Clicked, click.Battle4Clicked, click.Battle5Clicked, click.Battle6Clicked };
        for (int i = 0; i < battleHandlers.Length; i++) Button("Battle" + (i + 1), battles, battleHandlers[i]);
        Button("BattlesBack", battles, click.BattlesBackClicked);

        // The hyena chasing its prey round the savanna behind the menu.
        Vector3[] path = { new Vector3(30f, 0f, 30f), new Vector3(-30f, 0f, 30f), new Vector3(-30f, 0f, -30f), new Vector3(30f, 0f, -30f) };
        // Prey and hunter walk the same four waypoints, a 60 by 60 square around the origin. Both
        // start on its x = 30 side between the corners (30,0,-30) and (30,0,30), with the hunter
        // 20 units behind the prey in z.
        GameObject prey = Make("MenuEnemy", null, new Vector3(30f, 0f, 10f));
        Clips(prey, ("Run", 0.8f));
        prey.AddComponent<hoMove>().waypoints = path;
        MenuEnemy menuEnemy = prey.AddComponent<MenuEnemy>();
        menuEnemy.runAnimName = "Run";
        GameObject hunter = Make("MenuPlayer", null, new Vector3(30f, 0f, -10f));
        Clips(hunter, ("Run", 0.7f));
        // The menu player gets a reference to the prey's MenuEnemy. Both use a clip named "Run",
        // which must match the name given to Clips.
        hunter.AddComponent<hoMove>().waypoints = path;
        MenuPlayer menuPlayer = hunter.AddComponent<MenuPlayer>();
        menuPlayer.enemy = menuEnemy;
        menuPlayer.runAnimName = "Run";

        // The camera carries the MainCamera tag, and CameraMove is given a target position and
        // angles.
        GameObject cam = Make("Main Camera", null, new Vector3(0f, 40f, -80f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        CameraMove move = cam.AddComponent<CameraMove>();
        move.targetPos = new Vector3(10f, 8f, -40f);
        move.targetAngles = new Vector3(10f, 0f, 0f);
        SmoothFollow follow = cam.AddComponent<SmoothFollow>();
        follow.target = hunter.transform;
        // SmoothFollow starts disabled, so its LateUpdate is skipped and it does not track the
        // hunter until some script enables it.
        follow.enabled = false;
    }

    /// <summary>
    /// Makes a group holding ten children named Bar_1 to Bar_10, one per upgrade step.
    /// </summary>
    static Transform Bars(string name, Transform parent)
    {
        Transform group = Make(name, parent).transform;
        for (int i = 1; i <= 10; i++) Make("Bar_" + i, group);
        return group;
    }

    static void BuildGamePlay()
    {
        // The terrain is a box 1000 wide and deep and 10 high, centred 5 below the origin. Its top
        // face is therefore the plane y = 0, spanning -500 to 500 in x and z.
        GameObject terrain = Make("Terrain");
        terrain.tag = "Terrain";
        terrain.layer = TerrainLayer;
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        ground.center = new Vector3(0f, -5f, 0f);
        ground.size = new Vector3(1000f, 10f, 1000f);

        // The player box is centred 1 up and is 2 high, so it spans y = 0 to 2 and rests on the
        // terrain top.
        GameObject hyena = Make("Player");
        hyena.tag = "Player";
        hyena.AddComponent<Rigidbody>().drag = 5f;
        BoxCollider hyenaBox = hyena.AddComponent<BoxCollider>();
        hyenaBox.center = new Vector3(0f, 1f, 0f);
        hyenaBox.size = new Vector3(1.2f, 2f, 2.5f);
        KTPlayer player = hyena.AddComponent<KTPlayer>();
        // The player is kept within ±480 in x and z, 20 units inside the 500 edge of the ground
        // box. The game controller gets the same 480 bounds.
        player.xUpLimit = player.zUpLimit = 480f;
        player.xDownLimit = player.zDownLimit = -480f;
        player.sphereRadius = 15f;
        player.runAnimSpeed = 1.2f;
        player.terrainLayer = 1 << TerrainLayer;
        player.enemyLayer = 1 << EnemyLayer;
        player.startingClip = new AudioClip("HyenaCall", 1.5f);
        player.attackingClip = new AudioClip("Bite", 0.5f);
        // Animation clips go on the "Model" child rather than on the player object, along with the
        // names KTPlayer is expected to play.
        player.model = Make("Model", hyena.transform);
        Clips(player.model, ("Idle", 2f), ("Walk", 1f), ("Run", 0.7f), ("Attack1", 0.8f), ("Attack2", 0.8f), ("Damage", 0.5f), ("Death", 1.5f));

        Transform target = Make("CameraTarget", hyena.transform, new Vector3(0f, 1.5f, 0f)).transform;
        // The camera is parented to the player, so its starting offset (0,30,-60) and 25 degree
        // tilt follow the player. Its AudioSource loops.
        GameObject cam = Make("Main Camera", hyena.transform, new Vector3(0f, 30f, -60f));
        cam.tag = "MainCamera";
        cam.transform.localEulerAngles = new Vector3(25f, 0f, 0f);
        cam.AddComponent<Camera>().farClipPlane = 300f;
        cam.AddComponent<AudioSource>().loop = true;
        KTCamera camera = cam.AddComponent<KTCamera>();
        // KTCamera receives the point 1.5 above the player as both target and targetTransform,
        // plus a normal pose and a top-down pose (70 degree tilt) for the positions and angles it
        // moves between.
        camera.target = camera.targetTransform = target;
        camera.speed = 3f;
        camera.targetPos = new Vector3(0f, 4f, -9f);
        camera.targetRotation = new Vector3(10f, 0f, 0f);
        camera.topTargetPos = new Vector3(0f, 18f, -4f);
        camera.topTargetRotation = new Vector3(70f, 0f, 0f);

        GameObject ui = Make("UI");
        GameplayClickHandler click = ui.AddComponent<GameplayClickHandler>();
        GameObject controller = Make("GameController");
        GameController game = controller.AddComponent<GameController>();
        game.player = player;
        game.maxTerrainXPos = game.maxTerrainZPos = 480f;
        // The joystick sends to the GameController's object. The controller's keyboard speed is
        // given the same value, (100, 25).
        EasyJoystick joystick = Make("Joystick", ui.transform).AddComponent<EasyJoystick>();
        joystick.receiver = controller;
        joystick.speed = new Vector2(100f, 25f);
        game.keyboardSpeed = joystick.speed;

        GameObject stamina = Make("Stamina", ui.transform);
        // UISlider and KTSlider sit on the same "Stamina" object; the controller keeps the
        // KTSlider.
        stamina.AddComponent<UISlider>();
        game.staminaSlider = stamina.AddComponent<KTSlider>();
        game.currencyLabel = Label("Meat", ui.transform);
        Button("Attack", ui.transform, click.AttackClicked);
        Button("Pause", ui.transform, click.PauseClicked);
        Button("Camera", ui.transform, click.CameraClicked);

        // The pause, game-over, message and adventures panels all start inactive. Their scripts
        // are woken only when they are first shown.
        game.pausePanel = Make("PausePanel", ui.transform, false);
        Label("Paused", game.pausePanel.transform, "Paused");
        Button("Resume", game.pausePanel.transform, click.ResumeClicked);
        Button("Home", game.pausePanel.transform, click.HomeClicked);
        Button("Restart", game.pausePanel.transform, click.RestartClicked);

        game.gameOverPanel = Make("GameOverPanel", ui.transform, false);
        Transform over = game.gameOverPanel.transform;
        game.gameOverLabel = Label("GameOverLabel", over, "Game Over");
        game.gameOverSpriteTransform = Make("GameOverSprite", over).transform;
        game.upgradeButton = Button("Upgrades", over, click.UpgradesClicked).gameObject;
        Button("Home", over, click.HomeClicked);
        Button("Restart", over, click.RestartClicked);
        // The extra items inside the game-over panel start inactive as well, so they stay hidden
        // even when the panel is shown.
        game.gameOverExtraItems = Make("ExtraItems", over, false);
        Label("Tip", game.gameOverExtraItems.transform, "Upgrade stamina to hunt longer");

        game.messagePanel = Make("MessagePanel", ui.transform, false);
        Label("Message", game.messagePanel.transform, "Loading...");

        AdventuresPanel panel = game.adventuresPanel = Make("AdventuresPanel", ui.transform, false).AddComponent<AdventuresPanel>();
        panel.titleLabel = Label("Title", panel.transform);
        panel.headingLabel = Label("Heading", panel.transform);
        panel.descriptionLabel = Label("Description", panel.transform);
        panel.stars = Enumerable.Range(1, 3).Select(s => Sprite("Star" + s, panel.transform, "Star")).ToArray();
        panel.restartButton = Button("Restart", panel.transform, click.RestartClicked);
        panel.homeButton = Button("Home", panel.transform, click.HomeClicked);
        panel.playButton = Button("AdventuresPlay", panel.transform, click.AdventuresPlayClicked);

        SoundManager sounds = game.soundManager = Make("SoundManager").AddComponent<SoundManager>();
        sounds.dayBackgroundClip = new AudioClip("DayLoop", 60f);
        sounds.nightBackgroundClip = new AudioClip("NightLoop", 60f);
        sounds.battleStartClip = new AudioClip("BattleStart", 2f);
        sounds.winClip = new AudioClip("Win", 2f);
        sounds.loseClip = new AudioClip("Lose", 2f);

        EffectsHandler effects = Make("Effects").AddComponent<EffectsHandler>();
        // There are two rain effects and three "Live" variants, all inactive children of their
        // handlers.
        effects.rainEffects = new[] { Make("Rain1", effects.transform, false), Make("Rain2", effects.transform, false) };
        LiveSceneHandler live = Make("LiveScene").AddComponent<LiveSceneHandler>();
        live.liveCombinations = Enumerable.Range(1, 3).Select(i => Make("Live" + i, live.transform, false)).ToArray();

        EnemyGenerator generator = game.enemyGenerator = Make("EnemyGenerator").AddComponent<EnemyGenerator>();
        // Spawned enemies go under the separate "EnemyPool" object. The inactive prefabs are
        // children of the generator itself.
        generator.enemyPool = Make("EnemyPool").transform;
        generator.placementDifference = 40f;
        Transform prefabs = generator.transform;
        // In the generator's order: warthog, gazelle, zebra, hyena, lion, elephant, rhino, rabbit, cheetah.
        generator.enemies = new[]
        {
            Prefab(prefabs, "Warthog", Constants.EnemyType.kEnemyWarthog, Constants.ExtraType.kExtraNone, 60, 40, 600, 4, 1.2f),
            Prefab(prefabs, "Gazelle", Constants.EnemyType.kEnemyGazelle, Constants.ExtraType.kExtraNone, 40, 30, 700, 0, 1.2f),
            Prefab(prefabs, "Zebra", Constants.EnemyType.kEnemyZebra, Constants.ExtraType.kExtraNone, 80, 50, 600, 0, 1.6f),
            Prefab(prefabs, "Hyena", Constants.EnemyType.kEnemyHyena, Constants.ExtraType.kExtraNone, 70, 60, 650, 6, 1.2f),
            Prefab(prefabs, "Lion", Constants.EnemyType.kEnemyLion, Constants.ExtraType.kExtraNone, 150, 150, 750, 12, 1.6f),
            Prefab(prefabs, "Elephant", Constants.EnemyType.kEnemyElephant, Constants.ExtraType.kExtraNone, 250, 200, 450, 14, 3f),
            Prefab(prefabs, "Rhino", Constants.EnemyType.kEnemyRhino, Constants.ExtraType.kExtraNone, 200, 150, 550, 10, 2.2f),
            Prefab(prefabs, "Rabbit", Constants.EnemyType.kEnemyRabbit, Constants.ExtraType.kExtraNone, 20, 10, 500, 0, 0.5f, true),
            Prefab(prefabs, "Cheetah", Constants.EnemyType.kEnemyCheetah, Constants.ExtraType.kExtraNone, 100, 120, 900, 8, 1.3f),
        };
        // These four prefabs are kept in separate fields and are not in the enemies array. The
        // hyena mate has a reward of 0 and a damage of 0, so it cannot attack.
        generator.hyenaMate = Prefab(prefabs, "HyenaMate", Constants.EnemyType.kEnemyHyena, Constants.ExtraType.kExtraHyena, 70, 0, 650, 0, 1.2f);
        generator.specialHyena = Prefab(prefabs, "SpecialHyena", Constants.EnemyType.kEnemyHyena, Constants.ExtraType.kExtraSpecialHyena, 120, 100, 700, 8, 1.4f);
        generator.babbyWarthog = Prefab(prefabs, "BabyWarthog", Constants.EnemyType.kEnemyWarthog, Constants.ExtraType.kExtraBabyWarthog, 30, 50, 450, 0, 0.7f, true);
        generator.babyElephant = Prefab(prefabs, "BabyElephant", Constants.EnemyType.kEnemyElephant, Constants.ExtraType.kExtraBabyElephant, 100, 150, 350, 0, 1.6f);
        // The caps per type add up to 44 enemies: 4 + 8 + 8 + 4 + 1 + 4 + 4 + 10 + 1.
        generator.maxWarthog = 4;
        generator.maxGazelle = 8;
        generator.maxZebra = 8;
        generator.maxHyena = 4;
        generator.maxLion = 1;
        generator.maxElephant = 4;
        generator.maxRhino = 4;
        generator.maxRabbit = 10;
        generator.maxCheetah = 1;
    }

    // An inactive enemy prefab; those that bite are the hunters. The small ones have no death clip and vanish in a puff.
    static Enemy Prefab(Transform parent, string name, Constants.EnemyType type, Constants.ExtraType extra, int health, int reward, int speed, int damage, float size, bool small = false)
    {
        // Prefabs are made inactive, so at load neither Awake nor OnEnable runs on them. Each
        // stays a template until it is copied or activated.
        GameObject go = Make(name, parent, false);
        go.layer = EnemyLayer;
        go.AddComponent<Rigidbody>().drag = 3f;
        BoxCollider box = go.AddComponent<BoxCollider>();
        // The box is centred at half the size, so its bottom rests at y = 0. It is twice as long
        // as it is wide. For example, the elephant's size of 3 gives a centre at 1.5 and a 3 × 3 ×
        // 6 box.
        box.center = new Vector3(0f, size / 2f, 0f);
        box.size = new Vector3(size, size, size * 2f);
        // Only prefabs with damage above 0 count as hunters. Here that leaves out the gazelle,
        // zebra, rabbit, hyena mate, baby warthog and baby elephant.
        bool hunter = damage > 0;
        Animation animation = Clips(go, ("Idle", 2f), ("Graze", 3f), ("Run", 0.8f), ("Attack", 1f));
        if (!small) animation.AddClip(new AnimationClip("Death", 1.5f));

        Enemy enemy = go.AddComponent<Enemy>();
        enemy.type = type;
        enemy.extra = extra;
        enemy.maxHealth = health;
        enemy.rewardValue = reward;
        enemy.speed = speed;
        enemy.damageValue = damage;
        enemy.canAttack = hunter;
        enemy.isSmall = small;
        enemy.runAnimSpeed = 1.2f;
        // Hunters only idle, while the others alternate between Idle and Graze.
        enemy.idleAnimName = hunter ? new[] { "Idle" } : new[] { "Idle", "Graze" };
        enemy.runningAnimName = "Run";
        enemy.attackAnimName = "Attack";
        enemy.deathAnimName = "Death";
        enemy.deathSource = Sound(go, name + "Death", 1f);
        // Every prefab gets a death sound, but only hunters get an attack source; for the rest the
        // field is null.
        enemy.attackSource = hunter ? Sound(go, name + "Attack", 1f) : null;
        // The line-cast end is a point ahead of the enemy at half its height. For the lion, size
        // 1.6 gives (0, 0.8, 3.1).
        enemy.lineCastEnd = Make("LineCastEnd", go.transform, new Vector3(0f, size / 2f, size + 1.5f)).transform;
        // The health bar floats one unit above the top of the box, for example at 2.6 for the
        // lion.
        GameObject bar = Make("HealthBar", go.transform, new Vector3(0f, size + 1f, 0f));
        enemy.energyBar = bar.AddComponent<EnergyBar>();
        bar.AddComponent<EnergyBarToolkit.FilledRenderer3D>();
        // Blood and puff effects are inactive children that scripts switch on.
        enemy.bloodEffect = Make("Blood", go.transform, false);
        enemy.dieEffect = Make("Puff", go.transform, false);
        GameObject look = Make("Renderer", go.transform, new Vector3(0f, size / 2f, 0f));
        look.AddComponent<Renderer>();
        look.AddComponent<EnemyRenderer>().parent = enemy;
        return enemy;
    }
}
