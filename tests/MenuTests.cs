/*
 * Drives the main menu through scripted frames and checks what players see and what gets saved.
 * Each test builds its scene in a Menu setup callback, advances time with Run, calls the same
 * handlers the buttons call, and then checks scene objects, PlayerPrefs keys prefixed with P, and
 * stubbed ad and sign-in state. The tests cover the module showroom, rewarded videos and their
 * cool-down, car, level and scene choice, leaderboards and small menu components. Each test ends
 * with NoScriptErrors.
 */
using System;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Builds three prefabs named type0, type1 and type2, so that a module index matches the digit
    /// in the name the tests assert.
    /// </summary>
    static GameObject[] Mods(string type)
    {
        return new[] { EngineHost.Prefab(type + "0"), EngineHost.Prefab(type + "1"), EngineHost.Prefab(type + "2") };
    }

    // The showroom with a module picker; the first car carries module slots (tagged TYPEModule)
    // and camera targets. After 0.6 s the menu shows that car, as the showroom button does.
    static VoxelModuleManager ModuleShowroom()
    {
        // Set inside the setup callback and returned once the menu shows the car, so each test
        // gets the configured manager.
        VoxelModuleManager vmm = null;
        Menu(() =>
        {
            Transform canvas = GameObject.Find("Canvas").transform;
            vmm = Scenes.Obj("ModuleManager").AddComponent<VoxelModuleManager>();
            vmm.moduleControls = Scenes.Obj("ModuleControls", canvas);
            vmm.moduleButtons = Scenes.Obj("ModuleButtons", canvas);
            vmm.moduleTitle = Scenes.Label("ModuleTitle", canvas);
            vmm.moduleNumLabel = Scenes.Label("ModuleNum", canvas);
            vmm.moduleCamera = Scenes.Obj("ModuleCamera");
            vmm.moduleCamera.AddComponent<SmootherFollow>();
            vmm.showroomModuleCamera = Scenes.Obj("ShowroomCamera");
            vmm.ammoModules = Mods("Ammo");
            vmm.armorModules = Mods("Armor");
            vmm.engineModules = Mods("Engine");
            vmm.specialModules = Mods("Special");
            vmm.weaponModules = Mods("Weapon");
            Transform car = VehicleList.Instance.playerCars[0].transform;
            // Each slot also gets a matching CamTarget child, which the picker camera later
            // follows. Slot() finds the module slot by the tag passed as the third argument.
            Func<string, GameObject> slot = t =>
            {
                Scenes.Obj(t + "CamTarget", car, t + "CamTarget");
                return Scenes.Obj(t + "Module", car, t + "Module");
            };
            VoxelVehicleModules v = car.gameObject.AddComponent<VoxelVehicleModules>();
            v.ammoModule = slot("Ammo");
            v.armorModule = slot("Armor");
            v.engineModule = slot("Engine");
            v.specialModule = slot("Special");
            v.weaponModule = slot("Weapon");
        });
        Run(0.6f);
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        Run(0.02f);
        return vmm;
    }

    /// <summary>
    /// Finds the slot by its TYPEModule tag, so exactly one object must carry that tag when this is
    /// called.
    /// </summary>
    static Transform Slot(string type)
    {
        return GameObject.FindGameObjectWithTag(type + "Module").transform;
    }

    [Fact]
    public void ShownVehicleSpawnsItsSavedModules()
    {
        // Only the weapon and armor indices are saved beforehand. Ammo has no saved index, so it
        // shows how a missing key is handled.
        PlayerPrefs.SetInt(P + "_WeaponModule", 2);
        PlayerPrefs.SetInt(P + "_ArmorModule", 1);
        ModuleShowroom();
        Assert.Equal("Weapon2(Clone)", Slot("Weapon").GetChild(0).name);
        Assert.Equal("Armor1(Clone)", Slot("Armor").GetChild(0).name);
        // With no saved index, the ammo slot falls back to module 0. The -1 default below proves
        // that 0 was also written back, not just read as a default.
        Assert.Equal("Ammo0(Clone)", Slot("Ammo").GetChild(0).name);
        Assert.Equal(0, PlayerPrefs.GetInt(P + "_AmmoModule", -1));
        NoScriptErrors();
    }

    [Fact]
    public void ModulePickerSpawnsChosenModuleInItsSlotAndSavesIt()
    {
        PlayerPrefs.SetInt(P + "_WeaponModule", 1);
        VoxelModuleManager vmm = ModuleShowroom();
        // The weapon index was saved as 1, so the label reads Weapon1. Opening the picker shows
        // the controls, hides the module buttons and points the follow camera at the weapon's
        // CamTarget.
        vmm.ActivateModule("Weapon");
        Assert.Equal("Weapon1", vmm.moduleNumLabel.text);
        Assert.True(vmm.moduleControls.activeSelf);
        Assert.False(vmm.moduleButtons.activeSelf);
        Assert.Equal("WeaponCamTarget", vmm.moduleCamera.GetComponent<SmootherFollow>().target.name);
        vmm.NextActiveModule();
        // Lets a frame pass so the replaced module is gone before children are counted. The new
        // copy is expected under the bare prefab name, unlike the (Clone) names from the first
        // display.
        Run(0.02f);
        Assert.Equal("Weapon2", Slot("Weapon").GetChild(0).name);
        Assert.Equal(1, Slot("Weapon").childCount);
        Assert.Equal(2, PlayerPrefs.GetInt(P + "_WeaponModule"));
        // The chosen index reaches three places: the spawned child, PlayerPrefs and the car's
        // weaponModIndex.
        Assert.Equal(2, Showroom.Instance.currentCar.GetComponent<VoxelVehicleModules>().weaponModIndex);
        NoScriptErrors();
    }

    [Fact]
    public void ModulePickerWrapsBothWaysSavesEachStepAndCloses()
    {
        VoxelModuleManager vmm = ModuleShowroom();
        vmm.ActivateModule("Ammo");
        // The car stops rotating while a module is being picked, and DeactivateModule turns
        // rotation back on.
        Assert.False(Showroom.Instance.currentCar.GetComponent<ShowroomRotate>().enabled);
        // Wrap with three modules: stepping back from 0 gives 2 and stepping forward from 2 gives
        // 0. Each step is saved at once, with no confirm step.
        vmm.PrevActiveModule();
        Assert.Equal(2, PlayerPrefs.GetInt(P + "_AmmoModule"));
        Assert.Equal("Ammo2", vmm.moduleNumLabel.text);
        vmm.NextActiveModule();
        Assert.Equal(0, PlayerPrefs.GetInt(P + "_AmmoModule", -1));
        Assert.Equal("Ammo0", vmm.moduleNumLabel.text);
        vmm.DeactivateModule();
        Assert.True(vmm.moduleButtons.activeSelf);
        Assert.False(vmm.moduleControls.activeSelf);
        Assert.True(Showroom.Instance.currentCar.GetComponent<ShowroomRotate>().enabled);
        NoScriptErrors();
    }

    // ------------------------------------------------------------------ rewarded video

    static GameObject Button<T>(string name, Transform parent) where T : Component
    {
        // Gives the object both a Button and the handler component T, so Click can fire onClick
        // and reach T.
        GameObject g = Scenes.Obj(name, parent);
        g.AddComponent<Button>();
        g.AddComponent<T>();
        return g;
    }

    static void Click(string name)
    {
        // GameObject.Find only returns active objects, so the named button and its parents must be
        // visible when this is called.
        GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
    }

    // The menu with a shop view holding the cash button, a start screen (watch and back buttons)
    // and an OK view (next button); the player has 100 coins.
    static RewardsHandler Rewards()
    {
        // The reward amount is set to 300 below, so a finished video should leave 100 + 300 = 400
        // coins.
        PlayerPrefs.SetInt(P + "PlayerCoins", 100);
        RewardsHandler r = null;
        Menu(() =>
        {
            Transform canvas = GameObject.Find("Canvas").transform;
            r = Scenes.Obj("Rewards").AddComponent<RewardsHandler>();
            r.rewardAmount = 300;
            r.rewardClip = Scenes.Clip("Reward");
            Button<CashStartButton>("CashButton", Scenes.Obj("Shop", canvas).transform);
            r.rewardStartScreen = Scenes.Obj("StartScreen", canvas);
            r.rewardStartScreen.AddComponent<CashStartScreen>();
            Scenes.Label("WatchText", Button<CashWatchButton>("Watch", r.rewardStartScreen.transform).transform);
            Button<CashBackButton>("Back", r.rewardStartScreen.transform);
            // The start screen and OK view start hidden. The cash button and the Next button open
            // and close them.
            r.rewardStartScreen.SetActive(false);
            r.rewardOKView = Scenes.Obj("OKView", canvas);
            Button<CashNextButton>("Next", r.rewardOKView.transform);
            r.rewardOKView.SetActive(false);
        });
        Run(0.1f);
        return r;
    }

    [Fact]
    public void WatchedVideoAddsRewardSavesTimeAndNextRestoresShop()
    {
        RewardsHandler r = Rewards();
        // Both are looked up while still active, because GameObject.Find cannot find them once
        // they are hidden later in the test.
        GameObject shop = GameObject.Find("Shop"), cash = GameObject.Find("CashButton");
        Assert.True(cash.activeSelf);
        Click("CashButton");
        Assert.True(r.rewardStartScreen.activeSelf);
        Assert.False(shop.activeSelf);
        // One second in, the watch button is still locked and its text starts with WAIT. By 5.1 s
        // in total it reads WATCH NOW, so the wait ends somewhere between those two times.
        Run(1f);
        Button watch = GameObject.Find("Watch").GetComponent<Button>();
        Assert.False(watch.interactable);
        Assert.StartsWith("WAIT ", watch.GetComponentInChildren<Text>().text);
        Run(4.1f);
        Assert.True(watch.interactable);
        Assert.Equal("WATCH NOW", watch.GetComponentInChildren<Text>().text);
        // Marks the rewardedVideo placement as ready and makes its show return Finished, which is
        // the only result that pays out here.
        Advertisement.SetReady("rewardedVideo", ShowResult.Finished);
        Click("Watch");
        Assert.Equal(400, MenuHandlerMainMenu.Instance.playerCoins);
        Assert.Equal("400", MenuHandlerMainMenu.Instance.coinsLabel.text);
        Assert.Equal(400, PlayerPrefs.GetInt(P + "PlayerCoins"));
        Assert.True(PlayerPrefs.HasKey(P + "RewardVideoTime"));
        Assert.False(r.rewardStartScreen.activeSelf);
        Assert.False(cash.activeSelf);
        Assert.True(r.rewardOKView.activeSelf);
        // Lets a frame pass before Next is pressed.
        Run(0.02f);
        Click("Next");
        Assert.False(r.rewardOKView.activeSelf);
        Assert.True(shop.activeSelf);
        // A cash button added after the reward hides itself within a second, because the saved
        // reward time is now recent.
        GameObject later = Button<CashStartButton>("TankCashButton", shop.transform);
        Run(1f);
        Assert.False(later.activeSelf);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(60, false)]
    [InlineData(10900, true)]
    public void CashButtonShownOnlyAfterCoolDown(int secondsAgo, bool shown)
    {
        // Writes the saved time as dotted day, month, year, hour, minute and second fields without
        // zero padding, with the current clock minus secondsAgo.
        DateTime t = DateTime.Now.AddSeconds(-secondsAgo);
        // The two cases only show that the cool-down threshold falls somewhere between 60 and
        // 10900 seconds.
        PlayerPrefs.SetString(P + "RewardVideoTime", t.Day + "." + t.Month + "." + t.Year + "." + t.Hour + "." + t.Minute + "." + t.Second);
        Rewards();
        // Uses transform.Find because the button may be inactive, and GameObject.Find would then
        // miss it.
        Assert.Equal(shown, GameObject.Find("Shop").transform.Find("CashButton").gameObject.activeSelf);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(false, -1)]
    [InlineData(false, (int)ShowResult.Skipped)]
    [InlineData(true, (int)ShowResult.Failed)]
    public void UnfinishedOrMissingAdGrantsNothingAndBackRestoresShop(bool useUnity, int result)
    {
        RewardsHandler r = Rewards();
        r.useUnity = useUnity;
        // A result of -1 leaves no ad ready, so nothing is shown and LastShown stays null. Skipped
        // and Failed do show the ad, once with useUnity off and once with it on.
        if (result >= 0) Advertisement.SetReady("rewardedVideo", (ShowResult)result);
        Click("CashButton");
        // 5.1 s is past the watch button's lock, so the Watch click goes through.
        Run(5.1f);
        Click("Watch");
        Assert.Equal(result >= 0 ? "rewardedVideo" : null, Advertisement.LastShown);
        Assert.Equal(100, MenuHandlerMainMenu.Instance.playerCoins);
        // No coins are added and no reward time is saved, so the cool-down does not start and the
        // start screen stays open for a retry.
        Assert.False(PlayerPrefs.HasKey(P + "RewardVideoTime"));
        Assert.True(r.rewardStartScreen.activeSelf);
        Click("Back");
        Assert.False(r.rewardStartScreen.activeSelf);
        Assert.True(GameObject.Find("Shop").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void RewardTimeDiffCountsRealSecondsAcrossMonthEnds()
    {
        RewardsHandler r = Rewards();
        // The later time comes first. From 23:00 on January 31 to 01:00 on February 1 is 7200 s.
        // From 23:00 on February 28, 2023 (not a leap year) to midnight on March 1 is 3600 s. Both
        // spans cross a month end.
        Assert.Equal(7200, r.CalcTimeDiff(new DateTime(2023, 2, 1, 1, 0, 0), new DateTime(2023, 1, 31, 23, 0, 0)));
        Assert.Equal(3600, r.CalcTimeDiff(new DateTime(2023, 3, 1, 0, 0, 0), new DateTime(2023, 2, 28, 23, 0, 0)));
    }

    // ------------------------------------------------------------------ choosing

    [Fact]
    public void SelectButtonsSaveShownCarOrTank()
    {
        Menu();
        Run(0.6f);
        SelectCar select = GameObject.Find("ShowroomButtons").GetComponent<SelectCar>();
        // Moves the showroom from car 0 to car 1, so selecting saves CarIndex 1 with isSpecial
        // "No".
        Showroom.Instance.positiveCarIndex();
        select.SelectedCar();
        Assert.Equal(1, PlayerPrefs.GetInt(P + "CarIndex"));
        Assert.Equal("No", PlayerPrefs.GetString(P + "isSpecial"));
        // In tank mode, SelectedTank saves CarIndex 100 and isSpecial "Yes".
        Showroom.Instance.SetTankMode(true);
        select.SelectedTank();
        Assert.Equal(100, PlayerPrefs.GetInt(P + "CarIndex"));
        Assert.Equal("Yes", PlayerPrefs.GetString(P + "isSpecial"));
        NoScriptErrors();
    }

    [Fact]
    public void LevelButtonsSaveLevelAndSingleLoadsArena()
    {
        // Scene registration runs before the menu starts.
        Scenes.Register();
        PlayerPrefs.SetString(P + "isSpecial", "No");
        Menu();
        Run(0.1f);
        GPGSActions gp = GPGSActions.I;
        // A plain quick match saves "Level 3" under both level keys but leaves the menu scene,
        // build index 0, active and isSingle false.
        gp.QuickSceneMatch("3");
        Run(0.02f);
        Assert.Equal("Level 3", PlayerPrefs.GetString(P + "SceneIndex"));
        Assert.Equal("Level 3", PlayerPrefs.GetString(P + "SelectedLevelGameObjectName"));
        Assert.False(gp.isSingle);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // The single-player variant sets isSingle, and one frame later GameSceneSP is active with
        // its GameManager present.
        gp.QuickSceneMatchSingle("1");
        Assert.True(gp.isSingle);
        Assert.Equal("Level 1", PlayerPrefs.GetString(P + "SelectedLevelGameObjectName"));
        Run(0.02f);
        Assert.Equal("GameSceneSP", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameManager.I);
        NoScriptErrors();
    }

    [Fact]
    public void SceneButtonLoadsSceneByName()
    {
        // Registers build index 3 under the name Garage, with a setup that creates GarageRoot, so
        // that root's presence proves the scene loaded.
        EngineHost.RegisterScene(3, "Garage", () => Scenes.Obj("GarageRoot"));
        Menu(() => Scenes.Obj("GarageButton").AddComponent<SelectScene>().sceneName = "Garage");
        Run(0.1f);
        GameObject.Find("GarageButton").GetComponent<SelectScene>().OnClick();
        Run(0.02f);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("GarageRoot"));
        NoScriptErrors();
    }

    [Fact]
    public void EditorButtonSavesShownCarShowsAdAndLoadsSceneOneAfterASecond()
    {
        EngineHost.RegisterScene(1, "VoxelEditor", () => Scenes.Obj("Editor"));
        Menu(() => Scenes.Obj("EditorButton").AddComponent<EditorMenuHelper>());
        Run(0.6f);
        Showroom.Instance.positiveCarIndex();
        Advertisement.SetReady("video", ShowResult.Finished);
        // The editor index is saved under a key without the P prefix. The "video" ad is shown at
        // once.
        GameObject.Find("EditorButton").GetComponent<EditorMenuHelper>().LoadVoxelEditor();
        Assert.Equal(1, PlayerPrefs.GetInt("editingVehicleIndex"));
        Assert.Equal("video", Advertisement.LastShown);
        // The scene change waits about a second: the menu is still active at 0.9 s and scene 1 is
        // active by 1.1 s.
        Run(0.9f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        NoScriptErrors();
    }

    // The check asks the sign-in service.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SignInCheckOpensNextMenuAndShowsCarOrTheNotLoggedMenu(bool signedIn)
    {
        CheckLoggedUI check = null;
        Menu(() =>
        {
            check = Scenes.Obj("Login").AddComponent<CheckLoggedUI>();
            check.currentMenu = Scenes.Obj("StartMenu");
            check.nextMenu = Scenes.Obj("GarageMenu");
            check.nextMenu.SetActive(false);
            check.notLoggedMenu = Scenes.Obj("NotLogged");
            check.notLoggedMenu.SetActive(false);
            check.showShowroom = true;
        });
        Run(0.6f);
        // Sets the stubbed sign-in state just before the check is called.
        PlayGameServices.isSignedIn = signedIn;
        check.CheckSignStatusAndLoadMenu();
        Assert.Equal(signedIn, check.nextMenu.activeSelf);
        Assert.False(check.currentMenu.activeSelf);
        Assert.Equal(!signedIn, check.notLoggedMenu.activeSelf);
        GameObject shown = GameObject.FindGameObjectWithTag("Player");
        // With showShowroom on, a successful check spawns a Buggy copy tagged Player. The
        // not-logged branch spawns no Player object.
        Assert.Equal(signedIn ? "Buggy(Clone)" : null, shown == null ? null : shown.name);
        NoScriptErrors();
    }

    // ------------------------------------------------------------------ leaderboards

    [Fact]
    public void MenuSignsInAndScoresReachEachBoard()
    {
        Menu();
        Run(0.02f);
        // Starting the menu alone signs the player in.
        Assert.True(PlayGameServices.isSignedIn);
        // Each submit method writes to its own board: arena, tank or war.
        LeaderboardManager.Instance.SubmitScoreForArena(10);
        LeaderboardManager.Instance.SubmitScoreForTank(20);
        LeaderboardManager.Instance.SubmitScoreForWar(30);
        Assert.Equal(10, PlayGameServices.GetBestScore("ARENA"));
        Assert.Equal(20, PlayGameServices.GetBestScore("TANK"));
        Assert.Equal(30, PlayGameServices.GetBestScore("WAR"));
        GPGSActions.I.SubmitScoreForLeaderboard("ARENA_LEVEL_1", 1234);
        Assert.Equal(1234, PlayGameServices.GetBestScore("ARENA_LEVEL_1"));
        NoScriptErrors();
    }

    [Fact]
    public void LeaderboardButtonShowsBoardOfShowroomMode()
    {
        Menu();
        Run(0.02f);
        LeaderboardManager.Instance.ShowLeaderboards();
        Assert.Equal("ARENA", PlayGameServices.lastShownLeaderboard);
        // The board follows the showroom mode, ARENA by default. Tank mode is set last, after war
        // mode, and the board then shows TANK.
        Showroom.Instance.SetWarMode(true);
        LeaderboardManager.Instance.ShowLeaderboards();
        Assert.Equal("WAR", PlayGameServices.lastShownLeaderboard);
        Showroom.Instance.SetTankMode(true);
        LeaderboardManager.Instance.ShowLeaderboards();
        Assert.Equal("TANK", PlayGameServices.lastShownLeaderboard);
        NoScriptErrors();
    }

    // ------------------------------------------------------------------ music and small parts

    [Fact]
    public void OneSoundtrackPlaysNextClipWhenOneEndsAndWraps()
    {
        AudioSource source = null;
        Menu(() =>
        {
            source = Scenes.Obj("Music").AddComponent<AudioSource>();
            // Clip A lasts 0.1 s and clip B 0.2 s. At 0.08 s A plays, at 0.18 s B has taken over,
            // and at 0.43 s both have ended (0.3 s) so playback has wrapped back to A.
            source.gameObject.AddComponent<Soundtracks>().clips = new[] { Scenes.Clip("A", 0.1f), Scenes.Clip("B", 0.2f) };
            Scenes.Obj("Music2").AddComponent<AudioSource>().gameObject.AddComponent<Soundtracks>().clips = new[] { Scenes.Clip("C") };
        });
        Run(0.08f);
        // The second Soundtracks object is gone, so only the first keeps playing.
        Assert.Null(GameObject.Find("Music2"));
        Assert.Equal("A", source.clip.name);
        Run(0.1f);
        Assert.Equal("B", source.clip.name);
        Run(0.25f);
        Assert.Equal("A", source.clip.name);
        Assert.True(source.isPlaying);
        NoScriptErrors();
    }

    [Fact]
    public void SetComScalesCentreOfMassAndSelfDestroyRemovesAfterOneSecond()
    {
        Rigidbody body = null;
        Menu(() =>
        {
            body = Scenes.Obj("Kart").AddComponent<Rigidbody>();
            body.transform.localScale = new Vector3(2f, 3f, 2f);
            Transform com = Scenes.Obj("COM", body.transform).transform;
            // The COM marker's local offset (0.5, -1, 1) times the body scale (2, 3, 2) gives the
            // expected centre of mass (1, -3, 2).
            com.localPosition = new Vector3(0.5f, -1f, 1f);
            body.gameObject.AddComponent<SetCOM>().COM = com;
            Scenes.Obj("Shell").AddComponent<SelfDestroy>();
        });
        // The shell still exists at 0.9 s and is gone by 1.1 s.
        Run(0.9f);
        Assert.Equal(new Vector3(1f, -3f, 2f), body.centerOfMass);
        Assert.NotNull(GameObject.Find("Shell"));
        Run(0.2f);
        Assert.Null(GameObject.Find("Shell"));
        NoScriptErrors();
    }

    [Fact]
    public void SmartCollidersTakeBackOrFrontChunkMeshAfterASecond()
    {
        Mesh destroyed = new Mesh(), front = new Mesh();
        MeshCollider back = null, fore = null;
        Menu(() =>
        {
            GameObject chunks = Scenes.Obj("Chunks");
            // The chunk container holds two named meshes. A back collider takes the Destroyed
            // mesh, and one with isFront set takes the Front mesh.
            Scenes.Obj("Destroyed", chunks.transform).AddComponent<MeshFilter>().sharedMesh = destroyed;
            Scenes.Obj("Front", chunks.transform).AddComponent<MeshFilter>().sharedMesh = front;
            back = Scenes.Obj("BackCollider").AddComponent<MeshCollider>();
            back.gameObject.AddComponent<SmartCollider>().chunkContainer = chunks;
            fore = Scenes.Obj("FrontCollider").AddComponent<MeshCollider>();
            SmartCollider smart = fore.gameObject.AddComponent<SmartCollider>();
            smart.chunkContainer = chunks;
            smart.isFront = true;
        });
        // Neither collider has its mesh at 0.9 s. Both are set by 1.1 s, and the front mesh's
        // bounds are recalculated exactly once.
        Run(0.9f);
        Assert.Null(fore.sharedMesh);
        Run(0.2f);
        Assert.Same(destroyed, back.sharedMesh);
        Assert.Same(front, fore.sharedMesh);
        Assert.Equal(1, front.boundsRecalculated);
        NoScriptErrors();
    }

    [Fact]
    public void ColourButtonOutlinedAloneAndModPanelsToggle()
    {
        ColorOutliner outliner = null;
        Menu(() =>
        {
            outliner = Scenes.Obj("Colours").AddComponent<ColorOutliner>();
            outliner.colorButtons = new[] { Scenes.Obj("Red"), Scenes.Obj("Blue"), Scenes.Obj("Green") };
            foreach (GameObject b in outliner.colorButtons) b.AddComponent<Outline>();
            outliner.gameObject.AddComponent<ModHandler>();
        });
        Run(0.02f);
        outliner.ToggleOutline(GameObject.Find("Red"));
        // Outlining Blue after Red leaves only Blue outlined, so at most one colour button is
        // marked at a time.
        outliner.ToggleOutline(GameObject.Find("Blue"));
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(outliner.colorButtons, b => b.GetComponent<Outline>().enabled));
        ModHandler mods = outliner.GetComponent<ModHandler>();
        // The Canvas stands in as the panel, and the mod handler hides it and shows it again.
        GameObject panel = GameObject.Find("Canvas");
        mods.CloseModPanel(panel);
        Assert.False(panel.activeSelf);
        mods.OpenModPanel(panel);
        Assert.True(panel.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void HeliInfoShowsVehicleNameAndHullArmor()
    {
        Text label = null;
        Menu(() =>
        {
            GameObject heli = EngineHost.Prefab("Apache");
            // The tag and health are set on the prefab before Instantiate, so the spawned copy
            // carries both.
            heli.tag = "Player";
            PlayerHealth health = heli.AddComponent<PlayerHealth>();
            // Health 110 over damage 25 per hit is 4.4, and the label shows Hull Armor: 4.
            health.currentHealth = 110f;
            health.damagePerHit = 25f;
            UnityEngine.Object.Instantiate(heli);
            label = Scenes.Label("HeliInfo");
            label.gameObject.AddComponent<MenuHeliInfo>();
        });
        Run(0.02f);
        Assert.Equal("Apache\n\rHull Armor: 4", label.text);
        NoScriptErrors();
    }

    [Fact]
    public void ArenaShowsInterstitialAfterRandomHalfToOneSecondDelay()
    {
        PlayerPrefs.SetString(P + "isSpecial", "No");
        Arena();
        Run(0.1f);
        Advertisement.SetReady("video", ShowResult.Finished);
        // The interstitial is requested about 0.1 s in. Nothing is shown 0.48 s later, and the ad
        // has appeared by 1.2 s later, which fits the half-to-one-second delay in the test's name.
        GameManager.I.ShowInterstitial();
        Run(0.48f);
        Assert.Null(Advertisement.LastShown);
        Run(0.72f);
        Assert.Equal("video", Advertisement.LastShown);
        NoScriptErrors();
    }
}
