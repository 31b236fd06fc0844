/*
 * Builds the showroom menu and the single-player arena in code and registers the two builders with
 * EngineHost under scene indices 0 and 2, so loading either index runs its builder. Small helpers
 * create named objects that can be parented and tagged, and the prefab builders combine them into
 * cars, tanks, opponents and pickups with the child names other scripts look up, such as "Body",
 * "COM" and "TurretBase/Turret/Gun". Both scene builders call Vehicles and Services first, so each
 * scene gets its own vehicle list and service objects, and BuildArena then finds the "MP" object
 * that Services has just made.
 */
using UnityEngine;
using UnityEngine.UI;
using EVP;
using PicaVoxel;

/// <summary>
/// The game's scenes built in code, as Unity's scene files would hold them (the scene files are not
/// part of this project): objects, tags, layers and field values, with blank placeholders for art
/// and sound. Scene 0 is the showroom menu, scene 2 the single-player arena "GameSceneSP".
/// </summary>
public static class Scenes
{
    /// <summary>
    /// PlayerPrefs key prefix, stored in the VehicleList and used directly by the example program
    /// to read the saved coin total at Prefix + "PlayerCoins".
    /// </summary>
    public const string Prefix = "VA_";

    public static void Register()
    {
        EngineHost.RegisterScene(0, "MainMenu", BuildMenu);
        EngineHost.RegisterScene(2, "GameSceneSP", BuildArena);
    }

    // ------------------------------------------------------------------ building blocks

    public static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        GameObject g = new GameObject(name);
        // SetParent with worldPositionStays false keeps the new object's untouched local
        // transform, so it sits at its parent's origin until a caller moves it.
        if (parent != null) g.transform.SetParent(parent, false);
        if (tag != null) g.tag = tag;
        return g;
    }

    public static Text Label(string name, Transform parent = null)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    // An object that holds its Text on a child, like a panel with a caption.
    public static GameObject Panel(string name, Transform parent = null)
    {
        GameObject g = Obj(name, parent);
        Label(name + "Text", g.transform);
        return g;
    }

    public static Slider Bar(string name, Transform parent = null)
    {
        return Obj(name, parent).AddComponent<Slider>();
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        // Sample count is seconds times 44100, truncated, in one channel at 44.1 kHz:
        // Clip("Coins", 0.5f) gives 22050 samples, and the default of one second gives 44100.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static Material Paint()
    {
        // Each call makes a new Material, so every vehicle body gets its own copy instead of
        // sharing one.
        return new Material(Shader.Find("3DAutosports/Car Paint"));
    }

    // ------------------------------------------------------------------ prefabs

    // Parts every voxel vehicle has: centre of mass, exploder, voxel body, particles.
    static VoxelDamageManager Voxels(GameObject root, bool isPlayer, int totalHP)
    {
        // The Rigidbody is added to the root, and "COM" is the centre-of-mass child that both
        // VehicleController and SAICSmartAICar are given; Transform.Find matches names exactly, so
        // it does not return the separate "CoM" child that PlayerVehicle adds.
        root.AddComponent<Rigidbody>();
        Obj("COM", root.transform);
        Obj("Exploder", root.transform).AddComponent<Exploder>();
        // The Body child holds the collider and the voxel Volume, and the example program finds it
        // by name to send collision and trigger messages, so renaming it breaks those lookups.
        GameObject body = Obj("Body", root.transform, "Chasis");
        // Only the player's body goes on the "PlayerBody" layer; opponents stay on "Default".
        body.layer = LayerMask.NameToLayer(isPlayer ? "PlayerBody" : "Default");
        body.AddComponent<BoxCollider>();
        body.AddComponent<MeshRenderer>().sharedMaterials = new[] { Paint() };
        VoxelDamageManager vdm = root.AddComponent<VoxelDamageManager>();
        vdm.isPlayer = isPlayer;
        vdm.totalHP = totalHP;
        vdm.voxelVolume = body.AddComponent<Volume>();
        vdm.smokeParticle = Obj("Smoke", root.transform);
        vdm.fireParticle = Obj("Fire", root.transform);
        vdm.explosionParticle = Obj("Explosion", root.transform);
        vdm.hpCanvas = Obj("HPCanvas", root.transform);
        return vdm;
    }

    // A turret: the object tagged Turret aims, its "Turret/Gun" child (TurretUpper) holds the gun.
    static Turret_CS Turret(Transform parent)
    {
        // The chain is TurretBase (tagged Turret, holds Turret_CS) → Turret → Gun (tagged
        // TurretUpper, holds csGun), and Tank depends on that exact path to find the muzzle.
        GameObject mount = Obj("TurretBase", parent, "Turret");
        GameObject gun = Obj("Gun", Obj("Turret", mount.transform).transform, "TurretUpper");
        csGun cs = gun.AddComponent<csGun>();
        cs.Bullet = Obj("Bullet", gun.transform).transform;
        Turret_CS turret = mount.AddComponent<Turret_CS>();
        turret.gun = gun.transform;
        return turret;
    }

    static GameObject PlayerVehicle(string name, int totalHP)
    {
        // Cars get 1000 HP and tanks 1500 through this parameter, against 300 for every opponent.
        GameObject root = EngineHost.Prefab(name);
        root.tag = "Player";
        VoxelDamageManager vdm = Voxels(root, true, totalHP);
        Obj("CoM", root.transform);
        Obj("CamTargetCOM", root.transform, "CamTargetCOM");
        Obj("FPView", root.transform, "FPView");
        VehicleController vc = root.AddComponent<VehicleController>();
        vc.centerOfMass = root.transform.Find("COM");
        root.AddComponent<VehicleStandardInput>();
        PlayerHandler ph = root.AddComponent<PlayerHandler>();
        ph.boostParticles = Obj("Boost", root.transform);
        return root;
    }

    public static GameObject Car(string name)
    {
        GameObject root = PlayerVehicle(name, 1000);
        // Only the car's turret gets isPlayer set; a tank's turret goes to
        // PlayerHandler.tankTurret instead.
        Turret(root.transform).isPlayer = true;
        return root;
    }

    public static GameObject Tank(string name)
    {
        GameObject root = PlayerVehicle(name, 1500);
        PlayerHandler ph = root.GetComponent<PlayerHandler>();
        // The Turret call must come before the two Find calls below, because it creates
        // "TurretBase" and its "Turret/Gun" child.
        ph.tankTurret = Turret(root.transform);
        ph.tsf = root.transform.Find("TurretBase").gameObject.AddComponent<TankShellFire>();
        ph.tsf.muzzle = root.transform.Find("TurretBase/Turret/Gun");
        ph.tsf.shellForce = 40f;
        // The shell prefab gets a Rigidbody and a SelfDestroy, and shellForce 40 is the value set
        // on the launcher that fires it.
        GameObject shell = EngineHost.Prefab("TankShell");
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<SelfDestroy>();
        ph.tsf.shellPrefab = shell;
        TankUpgrades upgrades = root.AddComponent<TankUpgrades>();
        upgrades.turret = ph.tankTurret;
        upgrades.tsf = ph.tsf;
        return root;
    }

    public static GameObject Opponent(string name)
    {
        GameObject root = EngineHost.Prefab(name);
        root.tag = "AICar";
        Voxels(root, false, 300);
        // Must follow Voxels, which creates the "COM" child that becomes the AI car's centre of
        // mass.
        root.AddComponent<SAICSmartAICar>().COM = root.transform.Find("COM");
        return root;
    }

    public static GameObject PowerUp(string name, Transform parent)
    {
        GameObject g = Obj(name, parent);
        // A trigger collider, so pickups react to OnTriggerEnter rather than to collisions; the
        // caller chooses coin, health or boost through the PowerUpVoxel flags.
        g.AddComponent<BoxCollider>().isTrigger = true;
        g.AddComponent<MeshRenderer>();
        g.AddComponent<PowerUpVoxel>().explodeParticle = Obj("Blast", g.transform);
        return g;
    }

    static VehicleList Vehicles()
    {
        // The three player cars and two tanks match the lengths of the price, unlock, speed and
        // acceleration arrays that BuildMenu gives the car and tank panels.
        VehicleList list = Obj("VehicleList").AddComponent<VehicleList>();
        list.prefsPrefix = Prefix;
        list.playerCars = new[] { Car("Buggy"), Car("Muscle"), Car("Rover") };
        list.playerTanks = new[] { Tank("Panzer"), Tank("Titan") };
        list.multiplayerCars = new[] { Opponent("Rival") };
        list.opponentCars = new[] { Opponent("Scrapper"), Opponent("Crusher"), Opponent("Rammer") };
        list.dummySpecial = Tank("DummyTank");
        // Built as a full tank, so at first it carries the "Player" tag from PlayerVehicle; this
        // line retags it "DummyCar".
        list.dummySpecial.tag = "DummyCar";
        return list;
    }

    // ------------------------------------------------------------------ scene 0: showroom menu

    public static void BuildMenu()
    {
        // The vehicle list comes first because MenuHandlerMainMenu's Awake reads
        // VehicleList.Instance for the prefs prefix, and Unity runs Awake as soon as the component
        // is added.
        Vehicles();
        GameObject canvas = Obj("Canvas");
        MenuHandlerMainMenu menu = Obj("MenuHandler").AddComponent<MenuHandlerMainMenu>();
        menu.coinsLabel = Label("Coins", canvas.transform);

        Showroom showroom = Obj("Showroom").AddComponent<Showroom>();
        showroom.spawnTransform = Obj("SpawnPoint").transform;
        showroom.upg = showroom.gameObject.AddComponent<UpgradeHandler>();
        GameObject buttons = Obj("ShowroomButtons", canvas.transform);
        buttons.AddComponent<SelectCar>();

        ShowroomHandler cars = Obj("CarPanel", canvas.transform).AddComponent<ShowroomHandler>();
        cars.unlockByCash = true;
        // Prices in coins per car index: the first car costs 0, the others 500 and 1500;
        // isUnlocked starts all false.
        cars.vehiclePrices = new[] { 0, 500, 1500 };
        cars.isUnlocked = new bool[3];
        cars.speeds = new[] { 40f, 55f, 70f };
        cars.accels = new[] { 30f, 40f, 60f };
        // The out arguments fill the panel's own fields directly, so the shop widgets are created
        // and wired in a single call.
        ShopWidgets(cars.transform, out cars.selectButton, out cars.cantSelectThisVehicle, out cars.buyThisVehicle,
            out cars.notEnoughCoins, out cars.priceLabel, out cars.infoLabel, out cars.infoLabelBg,
            out cars.editorButton, out cars.buyButton, out cars.topSpeed, out cars.accel);

        TankShowroomHandler tanks = Obj("TankPanel", canvas.transform).AddComponent<TankShowroomHandler>();
        tanks.unlockByCash = true;
        tanks.vehiclePrices = new[] { 0, 2000 };
        tanks.isUnlocked = new bool[2];
        tanks.speeds = new[] { 30f, 35f };
        tanks.accels = new[] { 20f, 25f };
        ShopWidgets(tanks.transform, out tanks.selectButton, out tanks.cantSelectThisVehicle, out tanks.buyThisVehicle,
            out tanks.notEnoughCoins, out tanks.priceLabel, out tanks.infoLabel, out tanks.infoLabelBg,
            out tanks.editorButton, out tanks.buyButton, out tanks.topSpeed, out tanks.accel);
        // The tank panel starts inactive, so GameObject.Find cannot see it, and the example
        // program reaches it through the Canvas transform instead.
        tanks.gameObject.SetActive(false);

        MenuLevelManager levels = Obj("MenuLevels").AddComponent<MenuLevelManager>();
        // Three menu level entries, all children of the canvas.
        levels.menuLevels = new[] { Obj("Level 1", canvas.transform), Obj("Level 2", canvas.transform), Obj("Level 3", canvas.transform) };
        Services();
    }

    static void ShopWidgets(Transform panel, out GameObject select, out GameObject cantSelect, out GameObject buy,
        out GameObject notEnough, out Text price, out Text info, out GameObject infoBg, out Button editor,
        out Button buyButton, out Slider speed, out Slider accel)
    {
        select = Obj("Select", panel);
        cantSelect = Obj("CantSelect", panel);
        buy = Obj("Buy", panel);
        buyButton = buy.AddComponent<Button>();
        Obj("BuyIcon", buy.transform).AddComponent<Image>();
        // NotEnoughCoins is a Panel, so its caption Text lives on the "NotEnoughCoinsText" child,
        // and it starts hidden.
        notEnough = Panel("NotEnoughCoins", panel);
        notEnough.SetActive(false);
        price = Label("Price", panel);
        info = Label("Info", panel);
        infoBg = Obj("InfoBg", panel);
        editor = Obj("Editor", panel).AddComponent<Button>();
        speed = Bar("TopSpeed", panel);
        // Both bars top out at 100, so the car speeds of 40 to 70 and the accelerations of 30 to
        // 60 sit inside the slider range.
        speed.maxValue = 100f;
        accel = Bar("Accel", panel);
        accel.maxValue = 100f;
    }

    // Services every scene keeps: sign-in and leaderboards, ads.
    static void Services()
    {
        // BuildArena finds this object by the name "MP", so the name must stay in step with that
        // lookup.
        GameObject mp = Obj("MP");
        mp.AddComponent<GPGSActions>();
        mp.AddComponent<MP_GameManager>();
        Obj("Ads").AddComponent<AdManager>();
        LeaderboardManager boards = Obj("Leaderboards").AddComponent<LeaderboardManager>();
        boards.leaderboardArena = "ARENA";
        boards.leaderboardTank = "TANK";
        boards.leaderboardWar = "WAR";
    }

    // ------------------------------------------------------------------ scene 2: the arena

    public static void BuildArena()
    {
        // Services has to run before GameObject.Find("MP"), or the lookup returns null and the
        // GameManager and spawner get no multiplayer object.
        Vehicles();
        Services();
        GameObject mp = GameObject.Find("MP");

        // The level root is named "Level 1", the name form SimpleLevelManager's levels use, and
        // its StartingPosition sits half a unit above the origin.
        GameObject levelRoot = Obj("Level 1");
        GameObject start = Obj("StartingPosition", Obj("Start", levelRoot.transform).transform);
        start.transform.position = new Vector3(0f, 0.5f, 0f);
        // The 60-second limit reaches TimeManager only once GameManager enables LevelTime, and it
        // is handed over a single time.
        levelRoot.AddComponent<LevelTime>().timeLimit = 60f;
        levelRoot.AddComponent<LevelScore>().leaderboardID = "ARENA_LEVEL_1";
        Obj("Levels").AddComponent<SimpleLevelManager>().levels = new[] { levelRoot };

        GameObject canvas = Obj("Canvas");
        MenuHandlerGameplay hud = Obj("MenuHandlerGameplay").AddComponent<MenuHandlerGameplay>();
        hud.coinsNumberLabel = Label("CoinsNumber", Obj("CoinsRow", canvas.transform).transform);
        hud.ringsNumberLabel = Label("RingsNumber", Obj("RingsRow", canvas.transform).transform);
        hud.gameplayCanvas = Obj("GameplayCanvas", canvas.transform);
        hud.gamewinCanvas = Obj("WinCanvas", canvas.transform);
        Label("Total", hud.gamewinCanvas.transform).gameObject.AddComponent<DisplayTotal>();
        // The win and game-over canvases start hidden, and the example program prints the
        // game-over text only if that canvas has been switched on.
        hud.gamewinCanvas.SetActive(false);
        hud.gameoverCanvas = Obj("GameOverCanvas", canvas.transform);
        Label("EndText", hud.gameoverCanvas.transform).gameObject.AddComponent<GameOverInfo>();
        hud.gameoverCanvas.SetActive(false);
        hud.blastSFX = Clip("Blast");
        hud.coinsSFX = Clip("Coins", 0.5f);
        hud.batterySFX = Clip("Battery", 0.5f);

        SemaphoreBar semaphore = Obj("Semaphore", canvas.transform).AddComponent<SemaphoreBar>();
        semaphore.currentlight = Obj("Light", semaphore.transform).AddComponent<Image>();
        // These sprites carry only a name, one for each stage of the start lights.
        semaphore.onelight = new Sprite { name = "OneLight" };
        semaphore.twolights = new Sprite { name = "TwoLights" };
        semaphore.threelights = new Sprite { name = "ThreeLights" };
        semaphore.semaphoreWarm = Obj("Warm", semaphore.transform).AddComponent<AudioSource>();
        semaphore.semaphoreWarm.clip = Clip("Beep", 0.3f);
        semaphore.semaphoreGo = Obj("Go", semaphore.transform).AddComponent<AudioSource>();
        semaphore.semaphoreGo.clip = Clip("Go", 0.5f);

        VehicleCameraController cam = Obj("MainCamera").AddComponent<VehicleCameraController>();
        cam.gameObject.AddComponent<Camera>();

        GameObject spawns = Obj("SpawnPositions");
        // Four spawn points 20 units out along ±x and ±z at height 0.5; pooled vehicles that are
        // not in play go to the inactive position 100 units below the arena.
        Vector3[] corners = { new Vector3(20f, 0.5f, 0f), new Vector3(0f, 0.5f, 20f), new Vector3(-20f, 0.5f, 0f), new Vector3(0f, 0.5f, -20f) };
        for (int i = 0; i < corners.Length; i++)
            Obj("Spawn" + i, spawns.transform).transform.position = corners[i];
        GameObject inactive = Obj("InactivePosition");
        inactive.transform.position = new Vector3(0f, -100f, 0f);

        GameObject sim = Obj("SimulatorManager");
        sim.AddComponent<SimulatorManager>();
        VoxelArenaManager arena = sim.AddComponent<VoxelArenaManager>();
        arena.playerSlider = Bar("PlayerHP", canvas.transform);
        arena.oppCounterLabel = Label("OpponentsCrushed", canvas.transform);
        arena.dmgCounterLabel = Label("Damage", canvas.transform);
        arena.scoreLabel = Label("Score", canvas.transform);
        arena.redTextLabel = Panel("RedText", canvas.transform);
        arena.greenTextLabel = Panel("GreenText", canvas.transform);
        arena.minimap = Obj("MiniMap", canvas.transform).AddComponent<MiniMap>();
        arena.spawnPositionsParent = spawns.transform;
        arena.inactivePosition = inactive.transform;
        // Pool size for arena opponents.
        arena.maxPoolSize = 6;
        PowerUpManagerVoxel powerUps = sim.AddComponent<PowerUpManagerVoxel>();
        // DropHealth draws 0 to 99 and drops when the draw is below this value, so 30 means draws
        // 0 to 29, or 30 times in 100.
        powerUps.healthDropChance = 30;
        powerUps.healthPowerUp = EngineHost.Prefab("HealthDrop");
        // The dropped health pickup is a trigger with giveHealth set, like the Health pickup
        // placed in the level.
        powerUps.healthPowerUp.AddComponent<BoxCollider>().isTrigger = true;
        powerUps.healthPowerUp.AddComponent<MeshRenderer>();
        powerUps.healthPowerUp.AddComponent<PowerUpVoxel>().giveHealth = true;

        GameObject pickups = Obj("PowerUps");
        PowerUp("Coin", pickups.transform).GetComponent<PowerUpVoxel>().isCoin = true;
        // Find returns the Coin made on the line above; 25 is the amount CoinCollected adds to the
        // saved coin total.
        pickups.transform.Find("Coin").GetComponent<PowerUpVoxel>().coinValue = 25;
        PowerUp("Health", pickups.transform).GetComponent<PowerUpVoxel>().giveHealth = true;
        PowerUp("Battery", pickups.transform).GetComponent<PowerUpVoxel>().giveBoost = true;

        GameObject managers = Obj("GameManagers");
        GameManager gm = managers.AddComponent<GameManager>();
        gm.globalTimeScale = 1f;
        // Arena single-player setup: multiplayer is overridden, the start is synced, and the score
        // is sent even when the run fails.
        gm.overrideMultiplayer = true;
        gm.isArenaMode = true;
        gm.syncStart = true;
        gm.sendScoreAtFail = true;
        gm.collectableObjects = Obj("Collectables").AddComponent<CollectableObjets>();
        gm.passableRings = Obj("Rings").AddComponent<PassableRings>();
        // GameManager uses these strings to tell collectable kinds apart by name.
        gm.coinObjectString = "Coin";
        gm.energyObjectString = "Energy";
        gm.ringObjectString = "Ring";
        gm.mpObject = mp;
        gm.parkingSportParticleMat = Paint();
        gm.vcc = cam;
        gm.raceInfoStaticLabel = Label("RaceInfo", canvas.transform).gameObject;
        gm.endOfLevelSound = Obj("SoundWin").AddComponent<AudioSource>();
        gm.endOfLevelSound.clip = Clip("Win", 2f);
        gm.semaphore = semaphore;
        // The parking spot is tagged "ParkingSpot", and its timer label goes on the canvas.
        Obj("ParkingSpot", null, "ParkingSpot").AddComponent<ParkingSpot>().timerText = Label("ParkingTimer", canvas.transform);
        Obj("TimeManager").AddComponent<TimeManager>();

        SceneVehicleSpawner spawner = Obj("VehicleSpawner").AddComponent<SceneVehicleSpawner>();
        spawner.cameraObject = cam;
        // The spawner gets the camera controller and the MP_GameManager component from the "MP"
        // object found above.
        spawner.mp = mp.GetComponent<MP_GameManager>();

        GameObject music = Obj("Music");
        music.AddComponent<AudioSource>();
        // Two soundtrack clips, 12 s and 9 s long, played through the AudioSource on the same
        // object.
        music.AddComponent<Soundtracks>().clips = new[] { Clip("Track1", 12f), Clip("Track2", 9f) };
    }
}
