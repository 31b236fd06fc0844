/*
 * Drives the showroom garage through its public handlers and checks what ends up in PlayerPrefs,
 * coins and the UI. Open seeds the coin pref, builds the menu and runs past the click guard. The
 * car panel is the default, and TankMode swaps in the tank panel. Upgrades, Icon and Tuning add
 * the upgrade and tuning screens while the scene is built, so their handlers can find the spawned
 * cars. Arrow presses only take effect 0.5 s after the last accepted one, so tests call Run
 * between presses.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The garage in the showroom menu: browsing, buying cars and tanks, tank upgrades, tuning parts.</summary>
public class GarageTests : GameTest
{
    /// <summary>
    /// Shortcuts to the scene's singletons; they read Instance on each use, so they follow whatever
    /// the current scene holds.
    /// </summary>
    static Showroom S { get { return Showroom.Instance; } }
    static ShowroomHandler Cars { get { return ShowroomHandler.Instance; } }
    static int Coins { get { return MenuHandlerMainMenu.Instance.playerCoins; } }

    // The menu with the given coins, run past the 0.5 s click guard.
    static void Open(int coins, System.Action extra = null)
    {
        // The coin pref is set before the menu is built because the menu reads it on load; Coins
        // then mirrors it.
        PlayerPrefs.SetInt(P + "PlayerCoins", coins);
        Menu(extra);
        Run(0.6f);
    }

    // The tank button: tank mode, the tank panel shown in place of the car panel.
    static TankShowroomHandler TankMode()
    {
        // Tank mode is set on the showroom first; the car panel is then hidden so only the tank
        // handler reacts. The tank panel is found as a sibling of the car panel by name.
        S.SetTankMode(true);
        Cars.gameObject.SetActive(false);
        Cars.transform.parent.Find("TankPanel").gameObject.SetActive(true);
        return TankShowroomHandler.Instance;
    }

    /// <summary>
    /// Exactly one flag is set for "cash", "time", "stars" or "level"; any other string clears all
    /// four. With dynamic, each field is bound by name at run time, so one helper serves both the
    /// car and the tank shop.
    /// </summary>
    static void Mode(dynamic shop, string mode)
    {
        shop.unlockByCash = mode == "cash";
        shop.unlockByTime = mode == "time";
        shop.unlockByStars = mode == "stars";
        shop.unlockByLevel = mode == "level";
    }

    /// <summary>
    /// Transform.Find returns null for a missing path, so a wrong path fails here with a
    /// NullReferenceException rather than returning false.
    /// </summary>
    static bool Shown(string path) { return S.currentCar.transform.Find(path).gameObject.activeSelf; }

    // ------------------------------------------------------------------ 1 browse the showroom

    [Fact]
    public void NextCarButtonShowsTheNextCarAsAKinematicTurningClone()
    {
        // With 0 coins the first car is still shown, and the right arrow moves to car 1, Muscle.
        Open(0);
        S.positiveCarIndex();
        Run(0.1f);
        GameObject car = S.currentCar;
        Assert.Equal("Muscle(Clone)", car.name);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        // While ShowroomRotate runs, the clone turns away from the spawn rotation; removing the
        // rotation snaps it back within 0.01°.
        Assert.True(Quaternion.Angle(S.spawnTransform.rotation, car.transform.rotation) > 1f);
        Assert.Equal(1, MenuHandlerMainMenu.Instance.activeCarIndex);
        Assert.Equal(1, Cars.carIndex);
        S.RemoveShowroomRotation();
        Assert.False(car.GetComponent<ShowroomRotate>().enabled);
        Assert.True(Quaternion.Angle(S.spawnTransform.rotation, car.transform.rotation) < 0.01f);
        S.AddShowroomRotation();
        Assert.True(car.GetComponent<ShowroomRotate>().enabled);
        // Destroy is deferred to the end of a frame, so a short run is needed before the Player
        // tag lookup comes back empty.
        S.DestroyShowroomCar();
        Run(0.02f);
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        NoScriptErrors();
    }

    [Fact]
    public void PendingUnlockIsOwnedAndShownFirstIndexesWrapAndQuickClicksAreIgnored()
    {
        // A pending unlock of car 2 is consumed on menu load: it is saved as owned, the key is
        // deleted and the showroom opens on car 2.
        PlayerPrefs.SetInt(P + "_newUnlock", 2);
        Open(0);
        Assert.Equal(1, PlayerPrefs.GetInt(P + "OwnedCarIndex2"));
        Assert.False(PlayerPrefs.HasKey(P + "_newUnlock"));
        Assert.Equal(2, Cars.carIndex);
        Assert.True(Cars.selectButton.activeSelf);
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        Assert.Equal("Rover(Clone)", S.currentCar.name);
        // From Rover, the last car at index 2, the right arrow wraps to Buggy.
        S.positiveCarIndex();
        Assert.Equal("Buggy(Clone)", S.currentCar.name);
        // This press and the one after 0.4 s both fall within 0.5 s of the previous accepted
        // press, so both are ignored. Only after a further 0.12 s, 0.52 s in all, does the left
        // arrow go back to Rover.
        S.negativeCarIndex();
        Run(0.4f);
        S.negativeCarIndex();
        Assert.Equal("Buggy(Clone)", S.currentCar.name);
        Run(0.12f);
        S.negativeCarIndex();
        Assert.Equal("Rover(Clone)", S.currentCar.name);
        TankMode();
        // Each tank arrow press waits 0.52 s to clear the guard. Left from the first tank wraps to
        // Titan, and right returns to Panzer, whose active index is 100 because tanks are numbered
        // from 100.
        Run(0.52f);
        S.negativeTankIndex();
        Assert.Equal("Titan(Clone)", S.currentCar.name);
        Run(0.52f);
        S.positiveTankIndex();
        Assert.Equal("Panzer(Clone)", S.currentCar.name);
        Assert.Equal(100, MenuHandlerMainMenu.Instance.activeCarIndex);
        Run(0.1f);
        NoScriptErrors();
    }

    [Fact]
    public void WarModeSwitchSavesItsStatusAndOffSavesZero()
    {
        Open(0);
        // The switch state is saved as 1 or 0 on every call, so turning it off writes 0 rather
        // than deleting the key.
        S.SetWarMode(true);
        Assert.Equal(1, PlayerPrefs.GetInt(P + "WarMode"));
        S.SetWarMode(false);
        Assert.Equal(0, PlayerPrefs.GetInt(P + "WarMode"));
        NoScriptErrors();
    }

    // ------------------------------------------------------------------ 2, 3 buy a car or a tank

    [Fact]
    public void BuyingACarForCashSavesItAndTakesThePriceAndTooLittleCashIsTold()
    {
        // Car 1 costs $500, so buying from 600 coins leaves 100. The coins field, the pref and the
        // coin label must all agree.
        Open(600);
        S.positiveCarIndex();
        Run(0.1f);
        Assert.Equal("Earn $500 to unlock.", Cars.priceLabel.text);
        Assert.Equal("Current cash earned: $600", Cars.infoLabel.text);
        Assert.True(Cars.buyThisVehicle.activeSelf);
        Assert.False(Cars.selectButton.activeSelf);
        Cars.BuyVehicle();
        Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt(P + "OwnedCarIndex1"));
        Assert.Equal(100, Coins);
        Assert.Equal(100, PlayerPrefs.GetInt(P + "PlayerCoins"));
        Assert.Equal("100", MenuHandlerMainMenu.Instance.coinsLabel.text);
        Assert.True(Cars.selectButton.activeSelf);
        Assert.False(Cars.buyThisVehicle.activeSelf);
        Assert.True(Cars.editorButton.interactable);
        Run(0.5f);
        // Car 2 needs $1500, more than the 100 left, so buying only shows the not-enough panel
        // with its price, and nothing is saved or charged.
        S.positiveCarIndex();
        Run(0.1f);
        Cars.BuyVehicle();
        Assert.True(Cars.notEnoughCoins.activeSelf);
        Assert.Equal("Needs $1500 cash to unlock.", Cars.notEnoughCoins.GetComponentInChildren<Text>().text);
        Assert.False(PlayerPrefs.HasKey(P + "OwnedCarIndex2"));
        Assert.Equal(100, Coins);
        NoScriptErrors();
    }

    [Theory]
    [InlineData("time", 125, "_currentBestTime", 130, "Beat 02:05 in Time Trial mode to unlock this car.", "Current best Time Trial time: 02:10", true)]
    [InlineData("stars", 5, "PlayerCoins", 4, "Earn 5 stars in Time Trial mode to unlock this car.", "Current stars earned: 4 / 9", false)]
    [InlineData("level", 2, "unlockedLevelCount", 2, "Finish level 2 in Career mode to unlock this car.", "Current unlocked level: 3 / 3", true)]
    public void EachUnlockModeShowsItsLabelsAndButtonAndOnlyCashIsPaid(string mode, int price, string key, int value, string priceText, string info, bool on)
    {
        // Each row sets the pref its mode reads before the menu loads. The price of car 1 and the
        // buy sprites and colour are set while the scene is built, before the handlers start. The
        // last column says whether that row's counter meets the price.
        PlayerPrefs.SetInt(P + key, value);
        Menu(() =>
        {
            Mode(Cars, mode);
            Cars.vehiclePrices[1] = price;
            Cars.buyOn = new Sprite { name = "on" };
            Cars.buyOff = new Sprite { name = "off" };
            Cars.buyOnColor = Color.green;
        });
        // Coins are read before any buying, since non-cash unlocks must leave them as they were.
        int coins = Coins;
        Run(0.6f);
        S.positiveCarIndex();
        Run(0.1f);
        Assert.Equal(priceText, Cars.priceLabel.text);
        Assert.Equal(info, Cars.infoLabel.text);
        Assert.True(Cars.buyThisVehicle.activeSelf && Cars.infoLabelBg.activeSelf);
        Assert.False(Cars.selectButton.activeSelf || Cars.editorButton.interactable);
        // Time mode shows readiness through the buy button's normal colour, while the other modes
        // swap the buy image's sprite to "on" or "off".
        bool lit = mode == "time" ? Cars.buyButton.colors.normalColor == Color.green
            : Cars.buyThisVehicle.GetComponentInChildren<Image>().sprite.name == "on";
        Assert.Equal(on, lit);
        // A met condition saves ownership of car 1; an unmet one shows the not-enough panel
        // instead. Neither case spends coins.
        Cars.BuyVehicle();
        Assert.Equal(on, PlayerPrefs.HasKey(P + "OwnedCarIndex1"));
        Assert.Equal(!on, Cars.notEnoughCoins.activeSelf);
        Assert.Equal(coins, Coins);
        NoScriptErrors();
    }

    // Level mode: 12 coins do not finish level 5; cash mode: a best time of 600 is no $500.
    [Theory]
    [InlineData(false, "level", 12, 0, 5)]
    [InlineData(false, "cash", 100, 600, 500)]
    [InlineData(true, "level", 12, 0, 5)]
    [InlineData(true, "cash", 100, 600, 500)]
    public void BuyCountsOnlyTheCounterOfItsOwnMode(bool tank, string mode, int coins, int bestTime, int price)
    {
        PlayerPrefs.SetInt(P + "_currentBestTime", bestTime);
        Open(coins);
        // The cast to object gives the conditional a common type; after that, both shops are used
        // through the same member names.
        dynamic shop = tank ? (object)TankMode() : Cars;
        Mode(shop, mode);
        shop.vehiclePrices[1] = price;
        if (tank) S.positiveTankIndex(); else S.positiveCarIndex();
        Run(0.1f);
        shop.BuyVehicle();
        Assert.False(PlayerPrefs.HasKey(P + (tank ? "OwnedTankIndex1" : "OwnedCarIndex1")));
        Assert.True(shop.notEnoughCoins.activeSelf);
        Assert.Equal(coins, Coins);
        NoScriptErrors();
    }

    [Fact]
    public void BuyingATankForCashSavesItUnderItsSlotAndTakesThePrice()
    {
        // Tank 0 is owned from the start, while Titan, at slot 1, costs $2000. From 2500 the
        // purchase leaves 500, saved under OwnedTankIndex1 and reflected in the tank info label.
        Open(2500);
        TankShowroomHandler tanks = TankMode();
        S.positiveTankIndex();
        Run(0.1f);
        Assert.Equal("Titan(Clone)", S.currentCar.name);
        Assert.Equal(1, PlayerPrefs.GetInt(P + "OwnedTankIndex0"));
        Assert.Equal("Earn $2000 to unlock.", tanks.priceLabel.text);
        Assert.False(tanks.selectButton.activeSelf);
        tanks.BuyVehicle();
        Run(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt(P + "OwnedTankIndex1"));
        Assert.Equal(500, Coins);
        Assert.Equal(500, PlayerPrefs.GetInt(P + "PlayerCoins"));
        Assert.Equal("Current cash earned: $500", tanks.infoLabel.text);
        Assert.True(tanks.selectButton.activeSelf && tanks.editorButton.interactable);
        NoScriptErrors();
    }

    // The tank shop reads the menu's coins each frame, so cash spent on a car is gone there too.
    [Fact]
    public void CashSpentOnACarIsNotSpentAgainOnATank()
    {
        // The tank panel is opened for a frame and then closed again, so both shops have started
        // before the car purchase.
        Open(2500);
        TankShowroomHandler tanks = TankMode();
        Run(0.1f);
        S.SetTankMode(false);
        tanks.gameObject.SetActive(false);
        Cars.gameObject.SetActive(true);
        Cars.vehiclePrices[1] = 1500;
        S.positiveCarIndex();
        Run(0.1f);
        // The $1500 car takes 2500 down to 1000, below Titan's $2000. The tank purchase is
        // therefore refused and the coins stay at 1000.
        Cars.BuyVehicle();
        Assert.Equal(1000, Coins);
        Run(0.5f);
        TankMode();
        S.positiveTankIndex();
        Run(0.1f);
        tanks.BuyVehicle();
        Assert.False(PlayerPrefs.HasKey(P + "OwnedTankIndex1"));
        Assert.True(tanks.notEnoughCoins.activeSelf);
        Assert.Equal(1000, Coins);
        NoScriptErrors();
    }

    // ------------------------------------------------------------------ 4 upgrade a tank

    // The upgrade screen: sliders, price labels, buy icons with "Image" and "Text" children, hints.
    static TankUpgradeHandler Upgrades()
    {
        // The slider values asserted below follow start + factor × level, e.g. tank 100 at speed
        // level 1 gives 30 + 5 × 1 = 35. maxUpgrades 2 caps each level.
        TankUpgradeHandler u = Scenes.Obj("Upgrades").AddComponent<TankUpgradeHandler>();
        u.speedSlider = Scenes.Bar("Speed");
        u.forceSlider = Scenes.Bar("Force");
        u.aimSpeedSlider = Scenes.Bar("Aim");
        u.speedPriceLabel = Scenes.Label("SpeedPrice");
        u.forcePriceLabel = Scenes.Label("ForcePrice");
        u.aimSpeedPriceLabel = Scenes.Label("AimPrice");
        u.speedBuyImage = Icon("SpeedBuy");
        u.forceBuyImage = Icon("ForceBuy");
        u.aimSpeedBuyImage = Icon("AimBuy");
        u.upgButton = Scenes.Obj("Upgrade").AddComponent<Button>();
        u.hintLabel = Scenes.Label("Hint");
        u.hints = new[] { "Aim" };
        u.maxTopSpeed = u.maxDriveForce = u.maxAimSpeed = 100f;
        u.maxUpgrades = 2;
        u.startingTopSpeeds = new[] { 30f, 40f };
        u.startingDriveForces = new[] { 20f, 25f };
        u.startingAimSpeeds = new[] { 10f, 12f };
        u.topSpeedUpgFactor = 5f;
        u.driveForceUpgFactor = 4f;
        u.aimSpeedUpgFactor = 2f;
        u.priceTopSpeed = new[] { 100, 200 };
        u.priceDriveForce = new[] { 150, 150 };
        u.priceAimSpeed = new[] { 300, 300 };
        return u;
    }

    /// <summary>
    /// The icon object carries its own Image plus a Button, an "Image" child and a "Text" child;
    /// Look reads the button and the two children.
    /// </summary>
    static Image Icon(string name)
    {
        GameObject g = Scenes.Obj(name);
        g.AddComponent<Button>();
        Scenes.Obj("Image", g.transform).AddComponent<Image>();
        Scenes.Label("Text", g.transform);
        return g.AddComponent<Image>();
    }

    // "on"/"off" for the button, then which child shows: the buy image or the max-out text.
    static string Look(Image icon)
    {
        // The result is "on/" or "off/" followed by whichever children are enabled, e.g.
        // "off/Text" for a maxed stat whose buy image is hidden.
        return (icon.GetComponent<Button>().interactable ? "on/" : "off/")
            + (icon.transform.Find("Image").GetComponent<Image>().enabled ? "Image" : "")
            + (icon.transform.Find("Text").GetComponent<Text>().enabled ? "Text" : "");
    }

    [Fact]
    public void BuyingATopSpeedUpgradeRaisesTheLevelTakesThePriceAndSavesTheValues()
    {
        // Tank 100 starts at speed level 1; the other stats have no level and sit at their
        // starting values.
        PlayerPrefs.SetInt(P + "SpeedIndex_100", 1);
        TankUpgradeHandler u = null;
        Open(500, () => u = Upgrades());
        TankMode();
        // PullData has to run after TankMode, so it reads the selected tank's saved levels and
        // fills sliders, price labels and the hint.
        u.PullData();
        Assert.Equal(35f, u.speedSlider.value);
        Assert.Equal("$100", u.speedPriceLabel.text);
        Assert.Equal("Hint: Aim", u.hintLabel.text);
        // Level 1 → 2 costs $100: 500 → 400 coins, and the slider moves to 30 + 5 × 2 = 40.
        u.UpgradeTopSpeed();
        Assert.Equal(2, PlayerPrefs.GetInt(P + "SpeedIndex_100"));
        Assert.Equal(400, Coins);
        Assert.Equal(400, PlayerPrefs.GetInt(P + "PlayerCoins"));
        Assert.Equal(40f, u.speedSlider.value);
        // Only the speed changed; force and aim are saved at tank 100's starting values, 20 and
        // 10.
        u.SaveDataForSelectedVehicle();
        Assert.Equal(40f, PlayerPrefs.GetFloat(P + "SpeedValue_100"));
        Assert.Equal(20f, PlayerPrefs.GetFloat(P + "ForceValue_100"));
        Assert.Equal(10f, PlayerPrefs.GetFloat(P + "AimSpeedValue_100"));
        NoScriptErrors();
    }

    [Fact]
    public void UpgradeIconsShowBuyableMaxedOrTooDearAndRefusedUpgradesChangeNothing()
    {
        // Tank 101 begins at speed level 2, which equals maxUpgrades, with 200 coins.
        PlayerPrefs.SetInt(P + "SpeedIndex_101", 2);
        TankUpgradeHandler u = null;
        Open(200, () => u = Upgrades());
        TankMode();
        S.positiveTankIndex();
        u.PullData();
        Image[] icons = { u.speedBuyImage, u.forceBuyImage, u.aimSpeedBuyImage };
        // Speed is maxed, so it is off and shows the text. Force costs 150 and is affordable, so
        // it is on. Aim costs 300 and is too dear, so it is off.
        Assert.Equal(new[] { "off/Text", "on/Image", "off/Image" }, icons.Select(Look));
        Assert.Equal("$200", u.speedPriceLabel.text);
        // The maxed speed and the too-dear aim upgrade are both refused: coins stay at 200 and no
        // aim level key is written.
        u.UpgradeTopSpeed();
        u.UpgradeAimSpeed();
        Assert.Equal(200, Coins);
        Assert.False(PlayerPrefs.HasKey(P + "AimSpeedIndex_101"));
        // Force goes to level 1 for $150, leaving 50, which is now too little for another force
        // upgrade.
        u.UpgradeDriveForce();
        Assert.Equal(1, PlayerPrefs.GetInt(P + "ForceIndex_101"));
        Assert.Equal(50, Coins);
        Assert.Equal("off/Image", Look(u.forceBuyImage));
        u.SaveDataForSelectedVehicle();
        // The values are 40 + 5 × 2 = 50 for speed, 25 + 4 × 1 = 29 for force and 12 for aim, tank
        // 101's starting aim speed.
        Assert.Equal(50f, PlayerPrefs.GetFloat(P + "SpeedValue_101"));
        Assert.Equal(29f, PlayerPrefs.GetFloat(P + "ForceValue_101"));
        Assert.Equal(12f, PlayerPrefs.GetFloat(P + "AimSpeedValue_101"));
        NoScriptErrors();
    }

    // ------------------------------------------------------------------ 5 tune parts

    // The tuning screen, and on every car a TuningController with a "Spoiler" part of two wings
    // (car paint and glass).
    static TuningHandler Tuning()
    {
        // The cameras, the camera target named after the part and the buy controls are what
        // SelectTunePart and BuySelectedPart switch between.
        TuningHandler t = Scenes.Obj("Tuning").AddComponent<TuningHandler>();
        t.sf = Scenes.Obj("FollowCam").AddComponent<SmootherFollow>();
        t.oc = Scenes.Obj("OrbitCam").AddComponent<OrbitCamera>();
        t.cameraTargets = Scenes.Obj("CamTargets").transform;
        Scenes.Obj("Spoiler", t.cameraTargets).AddComponent<CamHelper>().distance = 3f;
        t.startingTarget = Scenes.Obj("StartTarget").transform;
        t.flyingTarget = Scenes.Obj("FlyingTarget").transform;
        t.tuningControls = Scenes.Obj("TuningControls");
        t.buyControls = Scenes.Obj("BuyControls");
        t.buyButton = Scenes.Obj("BuyPart", t.buyControls.transform);
        t.buyButton.AddComponent<Image>();
        t.buyButton.AddComponent<Button>();
        GameObject panel = Scenes.Obj("PricePanel", t.buyControls.transform);
        t.priceLabel = Scenes.Label("Price", Scenes.Obj("PriceRow", panel.transform).transform);
        t.buyOff = new Sprite { name = "off" };
        // Parts are added to the car prefabs in the vehicle list, not to the showroom clone, so
        // every clone spawned later carries them.
        foreach (GameObject car in VehicleList.Instance.playerCars)
        {
            car.AddComponent<TuningController>();
            GameObject part = Scenes.Obj("Spoiler", car.transform);
            // Each wing gets a car paint material and a glass material, so tinting can be checked
            // per material slot.
            part.AddComponent<TuningPart>().partChangePrice = 300;
            for (int i = 0; i < 2; i++)
                Scenes.Obj("Wing" + i, part.transform).AddComponent<MeshRenderer>().sharedMaterials =
                    new[] { Scenes.Paint(), new Material(Shader.Find("Glass")) };
        }
        return t;
    }

    [Fact]
    public void BuyingAPartTakesThePriceSavesItAndBringsTheTuningControlsBack()
    {
        TuningHandler t = null;
        // No part is saved for car 0, so no wing shows until NextPart picks the first one.
        Open(1000, () => t = Tuning());
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        Run(0.1f);
        Assert.Equal("Spoiler", t.tc.tp.Single().name);
        t.SelectTunePart("Spoiler");
        // Choosing a part swaps to the buy controls and from the orbit camera to the follow
        // camera.
        Assert.True(t.buyControls.activeSelf && t.sf.enabled);
        Assert.False(t.tuningControls.activeSelf || t.oc.enabled);
        Assert.Equal("$300", t.priceLabel.text);
        t.NextPart();
        Assert.True(t.buyButton.activeSelf && Shown("Spoiler/Wing0"));
        // $300 comes off 1000, leaving 700. The chosen wing's index, 0, is saved under car 0's
        // key, and the buy controls close at once.
        t.BuySelectedPart();
        Assert.Equal(700, Coins);
        Assert.Equal(700, PlayerPrefs.GetInt(P + "PlayerCoins"));
        Assert.Equal(0, PlayerPrefs.GetInt(P + "_carIndex_0_part_Spoiler"));
        Assert.False(t.buyControls.activeSelf);
        // The tuning controls and orbit camera only come back after a delay, so 2.1 s are run
        // before checking.
        Run(2.1f);
        Assert.True(t.tuningControls.activeSelf && t.oc.enabled);
        NoScriptErrors();
    }

    [Fact]
    public void SavedPartShowsBrowsingWrapsTooDearIsOffAndCancelRestores()
    {
        // Car 0 has wing 1 saved, and 100 coins are below the $300 part price.
        PlayerPrefs.SetInt(P + "_carIndex_0_part_Spoiler", 1);
        TuningHandler t = null;
        Open(100, () => t = Tuning());
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        Run(0.1f);
        Assert.True(Shown("Spoiler/Wing1"));
        Assert.False(Shown("Spoiler/Wing0"));
        t.SelectTunePart("Spoiler");
        // While the saved wing is shown there is nothing to buy, so the buy button and its price
        // panel, two parents above the label, are hidden. The button also shows the "off" sprite
        // because the price is out of reach.
        Assert.False(t.buyButton.activeSelf || t.priceLabel.transform.parent.parent.gameObject.activeSelf);
        Assert.False(t.buyButton.GetComponent<Button>().enabled);
        Assert.Equal("off", t.buyButton.GetComponent<Image>().sprite.name);
        // With two wings, browsing wraps both ways: next from wing 1 gives wing 0, and previous
        // from wing 0 gives wing 1. The buy button appears only on the unsaved wing.
        t.NextPart();
        Assert.True(Shown("Spoiler/Wing0") && t.buyButton.activeSelf);
        Assert.False(Shown("Spoiler/Wing1"));
        t.PrevPart();
        Assert.True(Shown("Spoiler/Wing1"));
        Assert.False(t.buyButton.activeSelf);
        t.PrevPart();
        Assert.True(Shown("Spoiler/Wing0"));
        // Cancelling puts the saved wing 1 back and restores the tuning controls and orbit camera.
        t.BackFromTuningBuy();
        Assert.True(Shown("Spoiler/Wing1") && t.tuningControls.activeSelf && t.oc.enabled);
        Assert.False(Shown("Spoiler/Wing0") || t.buyControls.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void SavedPaintColoursTintOnlyCarPaintMaterials()
    {
        // Colours are stored as "r,g,b" strings, one for the body and one per part.
        PlayerPrefs.SetString(P + "current_color_carIndex_0", "1,0,0");
        PlayerPrefs.SetString(P + "_carIndex_0_current_color_Spoiler", "0,0,1");
        Open(0, () => Tuning());
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        Run(0.1f);
        Transform car = S.currentCar.transform;
        // The body's first material takes the car colour. On each wing only the car paint slot
        // turns blue, and the glass slot stays white.
        Assert.Equal(Color.red, car.Find("Body").GetComponent<MeshRenderer>().materials[0].color);
        foreach (string wing in new[] { "Spoiler/Wing0", "Spoiler/Wing1" })
        {
            Material[] m = car.Find(wing).GetComponent<MeshRenderer>().materials;
            Assert.Equal(Color.blue, m[0].color);
            Assert.Equal(Color.white, m[1].color);
        }
        NoScriptErrors();
    }

    // The arrows show each car with its own saved parts.
    [Fact]
    public void ArrowsShowEachCarWithItsOwnSavedParts()
    {
        // Only car 0 has a saved part, so car 1 shows no wing 1. Going back after the 0.5 s guard
        // shows car 0 with its wing 1 again.
        PlayerPrefs.SetInt(P + "_carIndex_0_part_Spoiler", 1);
        Open(0, () => Tuning());
        S.positiveCarIndex();
        Run(0.1f);
        Assert.False(Shown("Spoiler/Wing1"));
        Run(0.5f);
        S.negativeCarIndex();
        Run(0.1f);
        Assert.True(Shown("Spoiler/Wing1"));
        NoScriptErrors();
    }

    // The chosen car's saved paint is applied in the arena too.
    [Fact]
    public void SavedPaintIsAppliedToTheChosenCarInTheArena()
    {
        PlayerPrefs.SetString(P + "current_color_carIndex_1", "1,0,0");
        PlayerPrefs.SetInt(P + "CarIndex", 1);
        PlayerPrefs.SetString(P + "isSpecial", "No");
        // The controller is added to the car prefab while the arena is built, so the spawned
        // player car picks up car 1's saved colour.
        Arena(() => VehicleList.Instance.playerCars[1].AddComponent<TuningController>());
        Run(0.1f);
        Assert.Equal(Color.red, GameManager.I.playerObject.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].color);
        NoScriptErrors();
    }

    [Fact]
    public void BoughtPartIsSavedUnderTheShownCarAndShowsWhenThatCarIsShownAgain()
    {
        TuningHandler t = null;
        Open(1000, () => t = Tuning());
        // The part is bought while car 1 is shown: two NextPart calls step from no wing to wing 0
        // and then to wing 1.
        S.positiveCarIndex();
        Run(0.1f);
        t.SelectTunePart("Spoiler");
        t.NextPart();
        t.NextPart();
        t.BuySelectedPart();
        Assert.Equal(1, PlayerPrefs.GetInt(P + "_carIndex_1_part_Spoiler"));
        Assert.False(PlayerPrefs.HasKey(P + "_carIndex_0_part_Spoiler"));
        Run(0.5f);
        // Reopening the showroom after the guard keeps car 1, Muscle, and shows its saved wing 1.
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        Run(0.1f);
        Assert.Equal("Muscle(Clone)", S.currentCar.name);
        Assert.True(Shown("Spoiler/Wing1"));
        Assert.False(Shown("Spoiler/Wing0"));
        NoScriptErrors();
    }
}
