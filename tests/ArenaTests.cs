/*
 * Exercises the arena game mode end to end through its scene scripts. Each test saves player prefs
 * for the vehicle and options it needs, builds the arena with Arena, optionally running an extra
 * setup action first, and then advances the clock with Run. It then reads the managers' public
 * fields, the UI labels and the stubs' test-side counters (explosions, rebuilds, shots, stop
 * flags). Collisions and trigger touches are sent with SendMessage, passing the toucher's Body
 * collider. Voxel damage is reported by calling UpdateChunks directly, since the stubbed voxel
 * engine reports nothing itself. Every test ends by checking NoScriptErrors.
 */
using System;
using EVP;
using PicaVoxel;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class ArenaTests : GameTest
{
    /// <summary>
    /// The arena manager lives on the SimulatorManager singleton's object, so it is fetched anew on
    /// each use rather than cached.
    /// </summary>
    static VoxelArenaManager Vam { get { return SimulatorManager.I.GetComponent<VoxelArenaManager>(); } }
    static GameObject Player { get { return GameManager.I.playerObject; } }
    /// <summary>
    /// Cars keep their collider and voxel body on a child named "Body"; Find gives null and this
    /// throws if the child is missing.
    /// </summary>
    static GameObject Body(Component c) { return c.transform.Find("Body").gameObject; }
    static GameObject Body(GameObject g) { return Body(g.transform); }
    /// <summary>
    /// The collider passed as "other" in collision and trigger messages, standing for the car that
    /// touches.
    /// </summary>
    static Collider Hit(GameObject g) { return Body(g).GetComponent<Collider>(); }
    static VoxelDamageManager Vdm(Component c) { return c.GetComponent<VoxelDamageManager>(); }
    /// <summary>
    /// A point on the x axis at height 0.5, used for placing cars at a known distance from the
    /// player.
    /// </summary>
    static Vector3 X(float x) { return new Vector3(x, 0.5f, 0f); }

    static void Vehicle(string special, int car)
    {
        // isSpecial "Yes" with index 100 selects the tank; "No" with a small index selects a
        // normal car.
        PlayerPrefs.SetString(P + "isSpecial", special);
        PlayerPrefs.SetInt(P + "CarIndex", car);
    }

    // The arena with n opponents activated, one a second from 5 s on.
    static Transform[] ArenaWith(int n, string special = "No", int car = 0, Action extra = null)
    {
        // With a one-second spawn delay the opponents appear at 5, 6, … 4+n seconds, so Run(4.1 +
        // n) passes the last one by 0.1 s. For n = 2 that is 6.1 s, after the spawns at 5 and 6 s.
        // The extra action runs inside Arena, before the scene starts.
        Vehicle(special, car);
        PlayerPrefs.SetInt(P + "_maxOpponentsCar", n);
        PlayerPrefs.SetInt(P + "_spawnDelayCar", 1);
        Arena(extra);
        Run(4.1f + n);
        Assert.Equal(n, Vam.activeAiTransforms.Length);
        return Vam.activeAiTransforms;
    }

    [Fact]
    public void ArenaStartFillsThePoolAndActivatesAnOpponentAtASpawnPointAfterFiveSeconds()
    {
        Vehicle("No", 0);
        Arena();
        // 4.9 s is just short of the first activation at 5 s, so the whole pool of six must still
        // be inactive.
        Run(4.9f);
        VoxelArenaManager vam = Vam;
        Assert.Equal(6, vam.allAiTransforms.Length);
        Assert.All(vam.allAiTransforms, t => Assert.False(t.gameObject.activeSelf));
        Assert.Empty(vam.activeAiTransforms);
        Assert.Equal("Total Damage: $0", vam.scoreLabel.text);
        Assert.Equal("Opponents crushed: 0", vam.oppCounterLabel.text);
        Assert.Equal(1000f, vam.playerSlider.value);
        // The extra 0.2 s crosses 5 s: exactly one car leaves the pool, leaving five inactive.
        Run(0.2f);
        Transform ai = Assert.Single(vam.activeAiTransforms);
        Assert.True(ai.gameObject.activeSelf);
        Assert.Contains(vam.spawnPositions, s => s.position == ai.position);
        Assert.Equal(5, vam.inactiveAiTransforms.Length);
        Assert.True(vam.greenTextLabel.activeSelf);
        Assert.Equal("Opponent ready!", vam.greenTextLabel.GetComponentInChildren<Text>().text);
        NoScriptErrors();
    }

    [Fact]
    public void PrefsOverrideTheSpawnDelayAndCapOpponentsAtMaxOpponents()
    {
        PlayerPrefs.SetInt(P + "_maxOpponentsCar", 2);
        PlayerPrefs.SetInt(P + "_spawnDelayCar", 1);
        Vehicle("No", 0);
        Arena();
        // With a one-second delay, spawns would come at 5, 6, 7, 8 and 9 s, so a count still at 2
        // after 9 s shows the cap holds.
        Run(9f);
        Assert.Equal(2, Vam.maxOpponents);
        Assert.Equal(2, Vam.currentOpponentCount);
        Assert.Equal(2, Vam.activeAiTransforms.Length);
        NoScriptErrors();
    }

    [Fact]
    public void OpponentsCanSpawnAtTheLastSpawnPoint()
    {
        ArenaWith(6, extra: () =>
        {
            // Detaching Spawn2 and Spawn3 before the scene starts leaves Spawn1. All six opponents
            // must still spawn, and one must stand on Spawn1's position.
            GameObject.Find("Spawn2").transform.SetParent(null);
            GameObject.Find("Spawn3").transform.SetParent(null);
        });
        Vector3 last = GameObject.Find("Spawn1").transform.position;
        Assert.Contains(Vam.activeAiTransforms, t => t.position == last);
        NoScriptErrors();
    }

    // Only a car run with a time limit (survival) gets the time bonus.
    [Theory]
    [InlineData("No", 0, "Yes")]
    [InlineData("No", 0, "No")]
    [InlineData("Yes", 100, "No")]
    public void CrushedOpponentIsCountedGivesTimeOnlyInATimedCarRunAndComesBackWholeAfter16AndAHalfSeconds(string special, int car, string survival)
    {
        // The time bonus is expected only for special "No" with survival "Yes". The other two rows
        // must leave timeToComplete unchanged.
        PlayerPrefs.SetString(P + "isSurvival", survival);
        Transform ai = ArenaWith(1, special, car)[0];
        Run(1f);
        // Set to 100 so the crushed car always leaves a health drop.
        SimulatorManager.I.GetComponent<PowerUpManagerVoxel>().healthDropChance = 100;
        VoxelDamageManager v = Vdm(ai);
        SAICSmartAICar driver = ai.GetComponent<SAICSmartAICar>();
        float clock = TimeManager.I.timeToComplete;
        Vector3 spot = ai.position;
        int rebuilds = v.voxelVolume.rebuildCount;
        // 300 chunks is the opponent's full HP, as the resist test shows for every AI. AIisDead is
        // then called explicitly as well.
        v.UpdateChunks(300, Body(ai));
        v.AIisDead();
        Assert.True(v.smokeParticle.activeSelf && v.explosionParticle.activeSelf);
        Assert.Equal("Opponents crushed: 1", Vam.oppCounterLabel.text);
        Assert.Equal("Opponent crushed!", Vam.redTextLabel.GetComponentInChildren<Text>().text);
        Assert.True(driver.navigator.isStopped);
        // 1.3 s after the crush the bonus has been paid; it is accepted anywhere in 1 to 14
        // seconds of added time.
        Run(1.3f);
        if (special == "No" && survival == "Yes") Assert.InRange(TimeManager.I.timeToComplete - clock, 1f, 14f);
        else Assert.Equal(clock, TimeManager.I.timeToComplete);
        Assert.True(GameManager.I.inGame);
        // At 16.3 s after the crush the wreck is still dead. The next 0.3 s crosses 16.5 s, when
        // it is rebuilt once, reset to zero chunks, parked at inactivePosition and its driver
        // re-enabled.
        Run(15f);
        Assert.True(v.isDead);
        Assert.Equal(1, Vam.currentOpponentCount);
        Run(0.3f);
        Assert.False(v.isDead || v.isActive || v.smokeParticle.activeSelf || v.fireParticle.activeSelf);
        Assert.Equal(0, v.destroyedChunks);
        Assert.Equal(rebuilds + 1, v.voxelVolume.rebuildCount);
        Assert.Equal(Vam.inactivePosition.position, ai.position);
        Assert.False(driver.navigator.isStopped);
        Assert.True(driver.enabled);
        Assert.Equal(0, Vam.currentOpponentCount);
        // The drop spawns where the car was crushed, and the player's touch removes it within 0.6
        // s.
        GameObject drop = GameObject.Find("HealthDrop(Clone)");
        Assert.Equal(spot, drop.transform.position);
        drop.SendMessage("OnTriggerEnter", Hit(Player));
        Run(0.6f);
        Assert.Null(GameObject.Find("HealthDrop(Clone)"));
        NoScriptErrors();
    }

    // A wreck stays active until it is recycled, so it is not sent in again while dead.
    [Fact]
    public void CrushedOpponentKeepsItsSlotUntilRecycled()
    {
        Transform ai = ArenaWith(1)[0];
        // Raising the cap to 2 allows a second spawn after the one-second delay. The count of 2
        // then shows the wreck still holds its slot, unmoved.
        Vam.maxOpponents = 2;
        Vdm(ai).AIisDead();
        Vector3 wreck = ai.position;
        Run(1f);
        Assert.Equal(2, Vam.currentOpponentCount);
        Assert.Contains(Vam.activeAiTransforms, t => t == ai);
        Assert.DoesNotContain(Vam.inactiveAiTransforms, t => t == ai);
        Assert.Equal(wreck, ai.position);
        NoScriptErrors();
    }

    [Fact]
    public void CollisionExplodesVoxelsAtTheContactAndAiHitsCountOnBothCars()
    {
        Transform ai = ArenaWith(1)[0];
        VoxelDamageManager player = Vdm(Player.transform), v = Vdm(ai);
        int blasts = player.exploder.explosionCount;
        // The contact point is X(1) = (1, 0.5, 0). The exploder is placed at (1, 0.75, 0), 0.25
        // higher.
        Player.SendMessage("OnCollisionEnter", new Collision(Hit(ai.gameObject), X(1f)));
        Assert.Equal(blasts + 1, player.exploder.explosionCount);
        Assert.Equal(new Vector3(1f, 0.75f, 0f), player.exploder.transform.position);
        // The 15 chunks knocked off the opponent by the player's body also count on the player: 15
        // + 10 = 25. The pay is 15 / 3 = $5.
        v.UpdateChunks(15, Body(Player));
        player.UpdateChunks(10, Body(Player));
        Assert.Equal(15, v.destroyedChunks);
        Assert.Equal(25, player.destroyedChunks);
        Assert.Equal("Total Damage: $5", Vam.scoreLabel.text);
        // The slider follows a frame later: 1000 − 25 = 975.
        Run(0.02f);
        Assert.Equal(975f, Vam.playerSlider.value);
        NoScriptErrors();
    }

    [Theory]
    [InlineData("No", 0, 20, 7)]
    [InlineData("Yes", 100, 20, 4)]
    [InlineData("No", 0, 2, 1)]
    public void OpponentDamagePaysAThirdForACarAndASixthForASpecialRoundedUp(string special, int car, int damage, int pay)
    {
        Transform ai = ArenaWith(1, special, car)[0];
        Vdm(ai).UpdateChunks(damage, Body(ai));
        Assert.Equal(damage, Vdm(ai).destroyedChunks);
        Assert.Equal("Total Damage: $" + pay, Vam.scoreLabel.text);
        NoScriptErrors();
    }

    [Fact]
    public void ResistUpgradeAddsPlayerHpAndSmokeStartsAboveHalfOfIt()
    {
        Vehicle("No", 1);
        // Resist 12.3 on car 1: 1000 + 12.3 = 1012.3 is rounded up to 1013 HP, and the slider's
        // maximum matches.
        PlayerPrefs.SetFloat(P + "ResistValue_1", 12.3f);
        Arena();
        Run(1f);
        VoxelDamageManager player = Vdm(Player.transform);
        Assert.Equal(1013, player.totalHP);
        Assert.Equal(1013f, Vam.playerSlider.maxValue);
        Assert.All(Vam.allAiTransforms, t => Assert.Equal(300, Vdm(t).totalHP));
        // Half of 1013 is 506.5, so 506 destroyed chunks is not above it and shows no smoke; one
        // more, 507, is.
        player.UpdateChunks(506, Body(Player));
        Assert.False(player.smokeParticle.activeSelf);
        player.UpdateChunks(1, Body(Player));
        Assert.True(player.smokeParticle.activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void SuperBounceAiTouchedByThePlayerTakesNoDamageButLaterCollisionsStillExplode()
    {
        PlayerPrefs.SetInt(P + "_superBounceMode", 1);
        Transform ai = ArenaWith(1)[0];
        Run(1f);
        Exploder exploder = Vdm(ai).exploder;
        int blasts = exploder.explosionCount;
        // The first touch from the player causes no explosion. A wall hit 0.1 s later still
        // explodes, so the bounce only spares the player's touch.
        ai.SendMessage("OnCollisionEnter", new Collision(Hit(Player), ai.position));
        Assert.Equal(blasts, exploder.explosionCount);
        Run(0.1f);
        ai.SendMessage("OnCollisionEnter", new Collision(Scenes.Obj("Wall").AddComponent<BoxCollider>(), ai.position));
        Assert.Equal(blasts + 1, exploder.explosionCount);
        NoScriptErrors();
    }

    [Fact]
    public void PlayerDestroyedEndsTheRunOnceThreeSecondsLaterHoweverOftenHit()
    {
        Vehicle("No", 0);
        Arena();
        Run(1f);
        VoxelDamageManager player = Vdm(Player.transform);
        // 1000 chunks is the whole HP of car 0 with no resist upgrade.
        player.UpdateChunks(1000, Body(Player));
        Assert.Equal("Player crushed!", Vam.redTextLabel.GetComponentInChildren<Text>().text);
        Run(1f);
        // A second hit at 1 s must not restart the countdown. The run is still on at 2.9 s after
        // the crush and over by 3.1 s.
        player.UpdateChunks(50, Body(Player));
        Run(1.9f);
        Assert.True(GameManager.I.inGame);
        Run(0.2f);
        Assert.False(GameManager.I.inGame);
        Assert.True(MenuHandlerGameplay.Instance.gameoverCanvas.activeSelf);
        // The loss is counted under level 1's key, and a banner ad is shown. Hide must keep it
        // hidden over the next second.
        Assert.Equal(1, PlayerPrefs.GetInt(P + "_level_1_timesLost"));
        Assert.True(Advertisement.Banner.isShowing);
        Advertisement.Banner.Hide();
        Run(1f);
        Assert.False(Advertisement.Banner.isShowing);
        NoScriptErrors();
    }

    [Fact]
    public void PickupsGiveCoinsRepairAThirdAddBoostAndVanishAfterHalfASecond()
    {
        Vehicle("No", 0);
        Arena();
        Run(1f);
        PlayerPrefs.SetInt(P + "PlayerCoins", 100);
        VoxelDamageManager player = Vdm(Player.transform);
        // 600 chunks of damage: the health pickup repairs a third of 1000 HP, 333, leaving 600 −
        // 333 = 267.
        player.UpdateChunks(600, Body(Player));
        int rebuilds = player.voxelVolume.rebuildCount;
        GameObject coin = GameObject.Find("Coin");
        // An opponent's touch must not collect the coin; its collider stays on.
        coin.SendMessage("OnTriggerEnter", Hit(Vam.allAiTransforms[0].gameObject));
        Assert.True(coin.GetComponent<Collider>().enabled);
        foreach (string name in new[] { "Coin", "Health", "Battery" })
            GameObject.Find(name).SendMessage("OnTriggerEnter", Hit(Player));
        // The coin adds 25 to the 100 saved coins, and the battery sets boost to 50.
        Assert.Equal(125, PlayerPrefs.GetInt(P + "PlayerCoins"));
        Assert.Equal(267, player.destroyedChunks);
        Assert.Equal(rebuilds + 1, player.voxelVolume.rebuildCount);
        Assert.Equal(50f, Player.GetComponent<PlayerHandler>().currentBoost);
        Assert.False(coin.GetComponent<MeshRenderer>().enabled || coin.GetComponent<Collider>().enabled);
        // Pickups are hidden at once and destroyed at 0.5 s: present at 0.48 s, gone at 0.52 s.
        Run(0.48f);
        Assert.NotNull(GameObject.Find("Coin"));
        Run(0.04f);
        Assert.Null(GameObject.Find("Coin"));
        Assert.Null(GameObject.Find("Health"));
        Assert.Null(GameObject.Find("Battery"));
        NoScriptErrors();
    }

    [Fact]
    public void BombPushesThePlayersCarUpwardAndVanishes()
    {
        Vehicle("No", 0);
        Arena(() =>
        {
            // The bomb is set up before the scene starts, one unit from the origin on the x axis,
            // with a 20-unit radius that covers the player.
            PowerUpVoxel bomb = Scenes.PowerUp("Bomb", null).GetComponent<PowerUpVoxel>();
            bomb.explode = true;
            bomb.power = 10f;
            bomb.radius = 20f;
            bomb.transform.position = X(1f);
        });
        Run(1f);
        GameObject.Find("Bomb").SendMessage("OnTriggerEnter", Hit(Player));
        Assert.True(Player.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.True(GameObject.Find("Blast").activeSelf);
        Run(0.52f);
        Assert.Null(GameObject.Find("Bomb"));
        NoScriptErrors();
    }

    [Fact]
    public void PlayerTurretTargetsTheNearestOpponentInRangeAndFiresWithCoolingPauses()
    {
        Transform[] ai = ArenaWith(2);
        Turret_CS turret = Player.GetComponentInChildren<Turret_CS>();
        csGun gun = turret.gun.GetComponent<csGun>();
        // The opponent at 10 is nearer than the one at 30, so the turret picks its COM child.
        // Moving both to 45 and 50 takes them out of the 40-unit targeting range.
        ai[0].position = X(30f);
        ai[1].position = X(10f);
        Run(0.5f);
        Assert.Same(ai[1].Find("COM"), turret.target);
        int shots = gun.shotsFired;
        Run(2f);
        // Over 2 s the shot count is only bounded, between 2 and 6, since firing pauses to cool.
        Assert.InRange(gun.shotsFired - shots, 2, 6);
        ai[1].position = X(50f);
        ai[0].position = X(45f);
        Run(0.5f);
        Assert.Null(turret.target);
        NoScriptErrors();
    }

    [Fact]
    public void PlayerTurretSkipsDeadOpponentsAndHasNoTargetWhenAllAreDead()
    {
        Transform[] ai = ArenaWith(2);
        Turret_CS turret = Player.GetComponentInChildren<Turret_CS>();
        ai[0].position = X(5f);
        ai[1].position = X(10f);
        Run(0.5f);
        Assert.Same(ai[0].Find("COM"), turret.target);
        // The nearer car is killed first, and the target must move to the living one, then to
        // none.
        Vdm(ai[0]).AIisDead();
        Run(0.5f);
        Assert.Same(ai[1].Find("COM"), turret.target);
        Vdm(ai[1]).AIisDead();
        Run(0.5f);
        Assert.Null(turret.target);
        NoScriptErrors();
    }

    // A car whose gun is set up by the build step, with saved weapon upgrades; a weapon module in the scene.
    static VehicleWeaponModule Weapon(float ammo, Action<GameObject> gun)
    {
        // The gun callback edits car 0's prefab gun before the scene is built. The module is added
        // in the same step so that it reads the saved upgrades: aim 90 and range 40.
        Vehicle("No", 0);
        PlayerPrefs.SetFloat(P + "AmmoValue_0", ammo);
        PlayerPrefs.SetFloat(P + "DamageValue_0", 100f);
        PlayerPrefs.SetFloat(P + "AimSpeedValue_0", 90f);
        PlayerPrefs.SetFloat(P + "RangeValue_0", 40f);
        VehicleWeaponModule module = null;
        Arena(() =>
        {
            gun(VehicleList.Instance.playerCars[0].transform.Find("TurretBase/Turret/Gun").gameObject);
            module = Scenes.Obj("WeaponModule").AddComponent<VehicleWeaponModule>();
        });
        Run(0.1f);
        Assert.Equal(90f, module.turret.turretDegreesPerSecond);
        Assert.Equal(40f, module.turret.maxTargetingDistance);
        return module;
    }

    // With no upgrade bought, the module keeps the turret's own aim and range and a full clip.
    [Fact]
    public void WeaponModuleWithoutUpgradesKeepsTheTurretsOwnValuesAndTargets()
    {
        VehicleWeaponModule w = null;
        Transform ai = ArenaWith(1, extra: () =>
        {
            // Car 2 gets no upgrade prefs. The turret keeps its own 270 degrees a second and 40
            // range, and the clip keeps its 10 rounds.
            VehicleList.Instance.playerCars[2].transform.Find("TurretBase/Turret/Gun/Bullet").gameObject.AddComponent<csGunBullet>();
            w = Scenes.Obj("WeaponModule").AddComponent<VehicleWeaponModule>();
        }, car: 2)[0];
        Assert.Equal(270f, w.turret.turretDegreesPerSecond);
        Assert.Equal(40f, w.turret.maxTargetingDistance);
        Assert.Equal(10, w.maxAmmo);
        ai.position = X(10f);
        Run(0.5f);
        Assert.Same(ai.Find("COM"), w.turret.target);
        NoScriptErrors();
    }

    [Fact]
    public void GunAmmoUpgradeScalesTheClipAndFiringEmptiesItIntoAReload()
    {
        // Ammo upgrade 150 scales the 10-round clip to 15.
        VehicleWeaponModule w = Weapon(150f, g => g.transform.Find("Bullet").gameObject.AddComponent<csGunBullet>());
        Assert.Equal(15, w.maxAmmo);
        CrossPlatformInputManager.SetAxis("FireVoxelWeapon", 1f);
        // Holding fire, 5 rounds are gone after 0.1 s and all 15 by 0.4 s, when the reload starts.
        // The reload ends within the next 2.1 s and refills to 15.
        Run(0.1f);
        Assert.Equal(10, w.currentAmmo);
        Run(0.3f);
        Assert.True(w.isReloading);
        Assert.Equal(0, w.currentAmmo);
        Assert.Equal(15, w.gun.shotsFired);
        CrossPlatformInputManager.SetAxis("FireVoxelWeapon", 0f);
        Run(2.1f);
        Assert.False(w.isReloading);
        Assert.Equal(15, w.currentAmmo);
        NoScriptErrors();
    }

    [Fact]
    public void LaserDrainsOneShotPerHalfSecondThenRechargesInFiveSeconds()
    {
        // Ammo 3 makes three laser shots, one spent each half second: 2 left at 0.5 s, none by 1.1
        // s. The laser then switches off and reloads.
        VehicleWeaponModule w = Weapon(3f, g =>
        {
            g.transform.parent.parent.GetComponent<Turret_CS>().isLaser = true;
            g.AddComponent<csLaserFireController>().ContinueLaser = new[] { g.AddComponent<csLaser_ContinueFiring>() };
        });
        Assert.Equal(3, w.currentAmmo);
        CrossPlatformInputManager.SetAxis("FireVoxelWeapon", 1f);
        Run(0.5f);
        Assert.Equal(2, w.currentAmmo);
        Assert.True(w.laser.firing);
        Run(0.6f);
        Assert.Equal(0, w.currentAmmo);
        Assert.True(w.isReloading);
        Assert.False(w.laser.firing);
        CrossPlatformInputManager.SetAxis("FireVoxelWeapon", 0f);
        // A reload that starts when the last shot drains, about 1 s in, ends about 5 s later:
        // still empty at 5.9 s, full again at 6.2 s.
        Run(4.8f);
        Assert.Equal(0, w.currentAmmo);
        Run(0.3f);
        Assert.Equal(3, w.currentAmmo);
        NoScriptErrors();
    }

    [Fact]
    public void TankUpgradesApplySavedSpeedAndAimWithoutAShootForce()
    {
        Vehicle("Yes", 100);
        // The tank reads its upgrades under index 100. No shoot-force pref is saved, so the shell
        // force stays 40 and a fired shell leaves the muzzle at forward × 40.
        PlayerPrefs.SetFloat(P + "SpeedValue_100", 33f);
        PlayerPrefs.SetFloat(P + "AimSpeedValue_100", 99f);
        Arena();
        Run(0.2f);
        PlayerHandler ph = Player.GetComponent<PlayerHandler>();
        Assert.Equal(33f, Player.GetComponent<VehicleController>().maxSpeedForward);
        Assert.Equal(99f, ph.tankTurret.turretDegreesPerSecond);
        Assert.Equal(40f, ph.tsf.shellForce);
        GameManager.I.FireTankShell();
        Assert.Equal(1, GameManager.I.tankTotalFired);
        Assert.Equal(ph.tsf.muzzle.forward * 40f, GameObject.Find("TankShell(Clone)").GetComponent<Rigidbody>().velocity);
        NoScriptErrors();
    }

    [Fact]
    public void LockKeepsTheTankTargetUntilUnlockedOrOutOfRange()
    {
        Transform[] ai = ArenaWith(2, "Yes", 100, () => Scenes.Obj("Lock").AddComponent<TankLockTarget>());
        Turret_CS turret = Player.GetComponent<PlayerHandler>().tankTurret;
        TankLockTarget lockButton = UnityEngine.Object.FindObjectOfType<TankLockTarget>();
        ai[0].position = X(10f);
        ai[1].position = X(20f);
        Run(0.5f);
        Assert.Same(ai[0].Find("COM"), turret.target);
        // Locking stops seeking. The nearer car moved to 5 is ignored until unlock, after which
        // the turret takes it.
        lockButton.LockToggleOnClick();
        Assert.False(turret.canSeek);
        ai[1].position = X(5f);
        Run(0.5f);
        Assert.Same(ai[0].Find("COM"), turret.target);
        lockButton.LockToggleOnClick();
        Run(0.5f);
        Assert.Same(ai[1].Find("COM"), turret.target);
        // Locking again on that car and moving it to 50, out of range, drops the lock by itself.
        // Seeking resumes and the turret goes back to the car at 10.
        lockButton.LockToggleOnClick();
        ai[1].position = X(50f);
        Run(0.5f);
        Assert.False(lockButton.isLocked);
        Assert.True(turret.canSeek);
        Assert.Same(ai[0].Find("COM"), turret.target);
        NoScriptErrors();
    }

    // A traffic car (s_Waypoints) with a beeper and a stopper child, in the arena.
    static S_WaypointStopper Traffic()
    {
        // The car is tagged WaypointCar, has speed limit 50, and carries a child BeepBeepSound
        // with a clip and a child stopper. The stopper is what the tests send trigger messages to.
        Vehicle("No", 0);
        S_WaypointStopper stopper = null;
        Arena(() =>
        {
            GameObject car = Scenes.Obj("TrafficCar", null, "WaypointCar");
            car.AddComponent<s_Waypoints>().speedLimit = 50f;
            Scenes.Obj("BeepBeepSound", car.transform).AddComponent<AudioSource>().clip = Scenes.Clip("Beep");
            stopper = Scenes.Obj("Stopper", car.transform).AddComponent<S_WaypointStopper>();
        });
        Run(0.1f);
        return stopper;
    }

    /// <summary>
    /// An object named and tagged with the same tag, with a box collider to pass as the other
    /// collider.
    /// </summary>
    static Collider Tagged(string tag) { return Scenes.Obj(tag, null, tag).AddComponent<BoxCollider>(); }

    [Fact]
    public void TrafficCarBeepsAndStopsForThePlayerThenDrivesOnAfterThreeSeconds()
    {
        S_WaypointStopper stopper = Traffic();
        s_Waypoints car = stopper.transform.parent.GetComponent<s_Waypoints>();
        // Entering makes the car beep and staying stops it. It is still stopped at 2.9 s and
        // released by 3.1 s.
        stopper.SendMessage("OnTriggerEnter", Hit(Player));
        Assert.True(GameObject.Find("BeepBeepSound").GetComponent<AudioSource>().isPlaying);
        stopper.SendMessage("OnTriggerStay", Hit(Player));
        Assert.True(car.isStopped);
        Run(2.9f);
        Assert.True(car.isStopped);
        Run(0.2f);
        Assert.False(car.isStopped);
        NoScriptErrors();
    }

    [Fact]
    public void TrafficCarWaitsBehindACarAndAtRedLightsExceptInACrossroad()
    {
        S_WaypointStopper stopper = Traffic();
        s_Waypoints car = stopper.transform.parent.GetComponent<s_Waypoints>();
        Collider other = Tagged("WaypointCar");
        other.gameObject.AddComponent<s_Waypoints>().speedLimit = 30f;
        // Behind a car it waits 5 s, stopped at 4.9 s and driving at 5.1 s. It then takes the car
        // in front's 30 as its own speed limit.
        stopper.SendMessage("OnTriggerStay", other);
        Assert.True(car.isStopped);
        Run(4.9f);
        Assert.True(car.isStopped);
        Run(0.2f);
        Assert.False(car.isStopped);
        Assert.Equal(30f, car.speedLimit);
        Collider red = Tagged("SemaphoreColliderSTOP");
        stopper.SendMessage("OnTriggerStay", red);
        Assert.True(car.isStopped);
        stopper.SendMessage("OnTriggerStay", Tagged("SemaphoreColliderGO"));
        Assert.False(car.isStopped);
        // After entering a crossroad trigger a red light is ignored. By 6.1 s later that has
        // lapsed, and red stops the car again.
        stopper.SendMessage("OnTriggerEnter", Tagged("CrossRoadTrigger"));
        stopper.SendMessage("OnTriggerStay", red);
        Assert.False(car.isStopped);
        Run(6.1f);
        stopper.SendMessage("OnTriggerStay", red);
        Assert.True(car.isStopped);
        NoScriptErrors();
    }
}
