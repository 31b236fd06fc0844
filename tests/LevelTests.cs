/*
 * Builds the arena scene with a chosen vehicle and drives the level code directly: GameManager's
 * start, win and fail paths, the TimeManager clock, the start lights, checkpoints, respawns,
 * multiplayer messages and slow motion. Play sets the vehicle prefs, builds the arena with level 1
 * and runs 0.1 s, so every Start has run before the assertions. Results are read back from
 * PlayerPrefs, PlayGameServices best scores, canvas objects and the spawned bodies. Several tests
 * call SetPlayerReady first, because the clock only counts after the start lights finish.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using EVP;
using Prime31;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    static GameManager Gm { get { return GameManager.I; } }

    /// <summary>
    /// Every pref key is read with the shared prefix, and a missing key reads as 0.
    /// </summary>
    static int Pref(string key) { return PlayerPrefs.GetInt(P + key); }

    // The arena with the given vehicle (tank indices from 100), started and one frame run.
    static void Play(string special = "No", int carIndex = 0, System.Action extra = null)
    {
        PlayerPrefs.SetString(P + "isSpecial", special);
        PlayerPrefs.SetInt(P + "CarIndex", carIndex);
        Arena(extra);
        Run(0.1f);
    }

    /// <summary>
    /// Transform.Find also finds inactive children, so hidden canvases can be checked.
    /// </summary>
    static GameObject Canvas(string name) { return GameObject.Find("Canvas").transform.Find(name).gameObject; }

    // A CheckpointManager on level 1 with the given number of checkpoints, each with a mesh.
    static void Checkpoints(int count)
    {
        // The manager is added to the level object under leaderboard ID "CP_1". Each checkpoint is
        // a child carrying a mesh, so the hiding of meshes can be checked.
        CheckpointManager cm = GameObject.Find("Level 1").AddComponent<CheckpointManager>();
        cm.leaderboardID = "CP_1";
        cm.LevelCheckpoints = Scenes.Obj("Checkpoints", cm.transform).transform;
        for (int i = 0; i < count; i++)
            Scenes.Obj("CP" + i, cm.LevelCheckpoints).AddComponent<MeshRenderer>();
    }

    [Fact]
    public void StartSpawnsChosenTankWithSavedTuningAndCameraOnTurret()
    {
        // The saved tuning of tank 101 is applied to the spawned Titan's VehicleController.
        PlayerPrefs.SetFloat(P + "SpeedValue_101", 33f);
        PlayerPrefs.SetFloat(P + "ForceValue_101", 44f);
        Play("Yes", 101);
        GameObject player = Gm.playerObject;
        Assert.Equal("Titan(Clone)", player.name);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), player.transform.position);
        Assert.Equal(33f, player.GetComponent<VehicleController>().maxSpeedForward);
        Assert.Equal(44f, player.GetComponent<VehicleController>().maxDriveForce);
        // A tank's camera targets the turret base, with a fixed first-person point and no velocity
        // following; a car instead targets CamTargetCOM with velocity following on.
        Assert.Same(player.transform.Find("TurretBase"), Gm.vcc.target);
        Assert.Same(player.transform.Find("FPView"), Gm.vcc.targetFixedPosition);
        Assert.False(Gm.vcc.smoothFollowSettings.followVelocity);
        // This tank run gets a 60 s limit, starts braked, has no opponent and hides the coin row.
        Assert.Equal(60f, TimeManager.I.timeToComplete);
        Assert.True(Gm.inGame && Gm.brakeOnStart);
        Assert.Null(Gm.opponentObject);
        Assert.False(Canvas("CoinsRow").activeSelf);
        NoScriptErrors();
    }

    [Fact]
    public void StartOffsetsCarAndSpawnsOpponentInMultiplayer()
    {
        Play("No", 2, () =>
        {
            // Multiplayer is forced on and offset spawning enabled while the scene is built, so
            // the player and the Rival spawn 2.5 on either side of the start.
            GameObject.Find("GameManagers").GetComponent<GameManager>().overrideMultiplayer = false;
            GameObject.Find("VehicleSpawner").GetComponent<SceneVehicleSpawner>().spawnAtOffset = true;
        });
        Assert.Equal("Rover(Clone)", Gm.playerObject.name);
        Assert.Equal(new Vector3(0f, 0.5f, 2.5f), Gm.playerObject.transform.position);
        Assert.Same(Gm.playerObject.transform.Find("CamTargetCOM"), Gm.vcc.target);
        Assert.Equal("Rival(Clone)", Gm.opponentObject.name);
        Assert.Equal(new Vector3(0f, 0.5f, -2.5f), Gm.opponentObject.transform.position);
        Assert.True(Gm.vcc.smoothFollowSettings.followVelocity);
        NoScriptErrors();
    }

    [Fact]
    public void StartReadsStarThresholdsAndCountsCoinsAndRings()
    {
        // The thresholds are comma-separated prefs keyed by level name. The stored star count for
        // the level is read as well.
        PlayerPrefs.SetString(P + "starScoreData_Level 1", "10,20,30");
        PlayerPrefs.SetString(P + "starTimesData_Level 1", "60,45,30");
        PlayerPrefs.SetInt(P + "Level 1_currentLevelStars", 2);
        Play(extra: () =>
        {
            GameManager gm = GameObject.Find("GameManagers").GetComponent<GameManager>();
            gm.collectCoinsForWin = gm.passRingsForWin = true;
            // Four direct children plus one nested under "Coin A" must yield 3 coin objects and 2
            // energy objects. "Post" must not count among the passable rings.
            foreach (string n in new[] { "Coin A", "Coin B", "Energy", "CoinEnergy" })
                Scenes.Obj(n, gm.collectableObjects.transform);
            Scenes.Obj("Coin Deep", gm.collectableObjects.transform.Find("Coin A"));
            foreach (string n in new[] { "Ring 1", "Ring 2", "Post" })
                Scenes.Obj(n, gm.passableRings.transform);
        });
        Assert.Equal(new[] { 10, 20, 30, 60, 45, 30, 2 }, new[] { Gm.oneStarScore, Gm.twoStarsScore, Gm.threeStarsScore,
            Gm.oneStarTime, Gm.twoStarsTime, Gm.threeStarsTime, Gm.currentStarsForThisLevel });
        Assert.Equal(3, Gm.totalCoinObjects);
        Assert.Equal(2, Gm.totalEnergyObjects);
        Assert.Equal("0 / 3", MenuHandlerGameplay.Instance.coinsNumberLabel.text);
        Assert.Equal("0 / 2", MenuHandlerGameplay.Instance.ringsNumberLabel.text);
        // Passing one ring moves the label from 0 / 2 to 1 / 2 without ending the run.
        Gm.DeductRings();
        Assert.Equal("1 / 2", MenuHandlerGameplay.Instance.ringsNumberLabel.text);
        Assert.True(Gm.inGame);
        NoScriptErrors();
    }

    [Fact]
    public void LastCoinWinsShowsTotalAndFreezesSceneOnce()
    {
        Play(extra: () =>
        {
            GameManager gm = GameObject.Find("GameManagers").GetComponent<GameManager>();
            gm.collectCoinsForWin = true;
            Scenes.Obj("Coin 1", gm.collectableObjects.transform);
            Scenes.Obj("Coin 2", gm.collectableObjects.transform);
        });
        // With two coins the first deduction keeps the run going, and the second wins it. The win
        // screen then shows the 250 score, freezes every body, disables the controller and plays
        // the end sound.
        Gm.AddScore(250);
        Gm.DeductCoins();
        Assert.True(Gm.inGame);
        Gm.DeductCoins();
        Assert.Equal("2 / 2", MenuHandlerGameplay.Instance.coinsNumberLabel.text);
        Assert.False(Gm.inGame);
        Assert.True(Canvas("WinCanvas").activeSelf);
        Assert.False(Canvas("GameplayCanvas").activeSelf);
        Assert.Equal("250", Canvas("WinCanvas").GetComponentInChildren<Text>().text);
        Assert.All(Object.FindObjectsOfType<Rigidbody>(), r => Assert.True(r.isKinematic));
        Assert.False(Gm.playerObject.GetComponent<VehicleController>().enabled);
        Assert.True(Gm.endOfLevelSound.enabled && Gm.endOfLevelSound.isPlaying);
        Assert.False(Gm.semaphore.semaphoreGo.enabled);
        // Further deductions and a later fail after the end change nothing: after 1.1 s there is
        // still one arena win and no recorded loss.
        Gm.DeductCoins();
        Gm.EndGame("Fail");
        Run(1.1f);
        Assert.Equal(1, Pref("_timesWonArena"));
        Assert.Equal(0, Pref("_level_1_timesLost"));
        NoScriptErrors();
    }

    [Theory]
    [InlineData(5, 0, false, 0, 0, 1)]
    [InlineData(15, 0, false, 1, 1, 1)]
    [InlineData(25, 1, true, 2, 1, 0)]
    [InlineData(30, 3, true, 3, 0, 0)]
    public void WinAwardsStarsCoinsForNewStarsAndUnlocksOnFirstWinOnly(int score, int stored, bool passed, int stars, int coins, int unlocked)
    {
        // With thresholds 10/20/30, scores of 5, 15, 25 and 30 give 0, 1, 2 and 3 stars. Coins are
        // paid only for stars above the stored count: 2 stars over 1 stored pays 1, and 3 over 3
        // pays 0. Only the first pass raises the unlocked level count, even with 0 stars.
        PlayerPrefs.SetString(P + "starScoreData_Level 1", "10,20,30");
        PlayerPrefs.SetInt(P + "Level 1_currentLevelStars", stored);
        PlayerPrefs.SetInt(P + "passOnce_Level 1", passed ? 1 : 0);
        PlayerPrefs.SetInt(P + "PlayerCoins", 100);
        Play(extra: () => GameObject.Find("GameManagers").GetComponent<GameManager>().startingScore = score);
        Gm.EndGame("Win");
        Assert.Equal(stars, Pref("Level 1_currentLevelStars"));
        Assert.Equal(100 + coins, Pref("PlayerCoins"));
        Assert.Equal(unlocked, Pref("unlockedLevelCount"));
        Assert.Equal(1, Pref("passOnce_Level 1"));
        NoScriptErrors();
    }

    [Theory]
    [InlineData(true, 0f, 42.5f, 4250)]
    [InlineData(true, 30f, 30f, 4250)]
    [InlineData(false, 0f, 0f, 3)]
    public void NonArenaWinKeepsBestTimeOrCountsWinsOnCheckpointBoard(bool single, float oldBest, float best, long board)
    {
        PlayerPrefs.SetFloat(P + "_level_1_bestTime", oldBest);
        PlayerPrefs.SetInt(P + "_level_1_timesWon", 2);
        // Zero checkpoints is enough to give the level a leaderboard ID.
        Play(extra: () => Checkpoints(0));
        Gm.isArenaMode = false;
        Gm.overrideMultiplayer = single;
        Gm.playerTime = 42.5f;
        // In single play the best time is kept only if there is no old one or the new time is
        // better: 42.5 replaces 0 but not 30. The board gets 42.5 × 100 = 4250 in both cases. In
        // multiplayer the win count rises from 2 to 3 and is submitted instead.
        Gm.EndGame("Win");
        Assert.Equal(best, PlayerPrefs.GetFloat(P + "_level_1_bestTime"));
        Assert.Equal(single ? 2 : 3, Pref("_level_1_timesWon"));
        Assert.Equal(board, PlayGameServices.GetBestScore("CP_1"));
        Assert.Equal(0, Pref("_timesWonArena"));
        NoScriptErrors();
    }

    // SubmitScoreForLeaderboard passes the score to Play Game Services.
    [Theory]
    [InlineData(false, 5)]
    [InlineData(true, 0)]
    public void ArenaWinSubmitsTimesWonToLevelBoard(bool endless, long board)
    {
        // A normal arena win raises 4 to 5 and submits 5 to the level's board; an endless arena
        // neither counts nor submits.
        PlayerPrefs.SetInt(P + "_timesWonArena", 4);
        Play();
        Gm.isArenaEndless = endless;
        Gm.EndGame("Win");
        Assert.Equal(board, PlayGameServices.GetBestScore("ARENA_LEVEL_1"));
        Assert.Equal(endless ? 4 : 5, Pref("_timesWonArena"));
        NoScriptErrors();
    }

    [Theory]
    [InlineData("No", 0, 50, "ARENA", 120)]
    [InlineData("Yes", 0, 500, "TANK", 500)]
    [InlineData("No", 1, 0, "WAR", 120)]
    public void FailPaysDamageAsCoinsKeepsBestRoundAndSubmitsToModeBoard(string special, int war, int oldBest, string board, int best)
    {
        // The board is chosen by vehicle and mode: TANK for a tank, WAR with war mode on,
        // otherwise ARENA. Only one board receives the score, which the sum check confirms.
        PlayerPrefs.SetInt(P + "WarMode", war);
        PlayerPrefs.SetInt(P + "BestRoundCash", oldBest);
        PlayerPrefs.SetInt(P + "PlayerCoins", 100);
        Play(special, special == "Yes" ? 100 : 0);
        // The 120 damage is paid as coins, 100 + 120 = 220. It replaces the best round cash only
        // when higher: 50 becomes 120, but 500 is kept.
        SimulatorManager.I.GetComponent<VoxelArenaManager>().totalDamage = 120;
        Gm.EndGame("Fail");
        Assert.Equal(220, Pref("PlayerCoins"));
        Assert.Equal(best, Pref("BestRoundCash"));
        Assert.Equal(1, Pref("_level_1_timesLost"));
        Assert.Equal(120, PlayGameServices.GetBestScore(board));
        Assert.Equal(120, new[] { "ARENA", "TANK", "WAR" }.Sum(b => PlayGameServices.GetBestScore(b)));
        Assert.True(Canvas("GameOverCanvas").activeSelf);
        Assert.False(Canvas("WinCanvas").activeSelf);
        Assert.True(Gm.endOfLevelSound.enabled);
        Assert.False(Gm.semaphore.semaphoreGo.enabled);
        Assert.All(Object.FindObjectsOfType<Rigidbody>(), r => Assert.True(r.isKinematic));
        NoScriptErrors();
    }

    [Theory]
    [InlineData("score", "GAME FINISHED\n\nTime played: 01:02\n\n*Submitted to leaderboards")]
    [InlineData("free", "GAME FINISHED\n\nTime played: 01:02")]
    [InlineData("park", "YOU LOST :/\n\nTime played: 01:01")]
    [InlineData("none", "-")]
    public void GameOverInfoWritesEndTextForMode(string mode, string text)
    {
        Play();
        Text label = Canvas("GameOverCanvas").transform.Find("EndText").GetComponent<Text>();
        // Resetting the label to "-" shows whether a mode writes to it; with all three flags off
        // nothing does.
        label.text = "-";
        Gm.sendScoreAtFail = mode == "score";
        Gm.isFreeDrive = mode == "free";
        Gm.isSpeedParking = mode == "park";
        // The same 61.2 s is written as 01:02 after a finished game and as 01:01 in speed parking.
        TimeManager.I.timer = 61.2f;
        Gm.playerTime = 61.2f;
        Run(0.02f);
        Gm.EndGame("Fail");
        Run(0.02f);
        Assert.Equal(text, label.text);
        NoScriptErrors();
    }

    // GameManager.Start sets inGame, so the clock counts and a fail ends the run; the
    // play time follows the clock whether or not the score is sent at a fail.
    [Fact]
    public void RunStartsSoClockCountsUpAndFailEndsIt()
    {
        Play();
        Assert.True(Gm.inGame);
        Gm.sendScoreAtFail = false;
        Gm.SetPlayerReady();
        // The lights take 4 s after SetPlayerReady, so after 6 s the clock shows about 6 - 4 = 2
        // s. The play time trails it by at most 0.05 s.
        Run(6f);
        TimeManager tm = TimeManager.I;
        Assert.InRange(tm.timer, 1.5f, 2.5f);
        Assert.InRange(Gm.playerTime, tm.timer - 0.05f, tm.timer);
        Assert.Equal(tm.timer.ToString("F2"), tm.GetFormatedTimeMS());
        Gm.EndGame("Fail");
        Assert.Equal(1, Pref("_level_1_timesLost"));
        NoScriptErrors();
    }

    [Fact]
    public void LimitCountsDownWithAddedTimeAndFailsOnceAtZero()
    {
        // A tank run has a 60 s limit. At 3.5 s, before the lights release, the display still
        // reads 0.00.
        Play("Yes", 100);
        TimeManager tm = TimeManager.I;
        Gm.SetPlayerReady();
        Run(3.5f);
        Assert.Equal("0.00", tm.GetFormatedTimeMS());
        Run(10.5f);
        // After 14 s the time left is 61 minus the elapsed timer, and the seconds display shows
        // one second less than that.
        Assert.Equal(61f - tm.timer, tm.left, 3);
        Assert.Equal((tm.left - 1).ToString("F2"), tm.GetFormatedTimeMS());
        Assert.Equal("00:" + Mathf.FloorToInt(tm.left), tm.GetFormatedTime());
        // An AI death adds 5 s, raising the target from 61 to 66.
        tm.AddTimeByAIDeath(5f);
        Run(0.02f);
        Assert.Equal(66f - tm.timer, tm.left, 3);
        // At about 64 s the run is still on. Ten seconds later it has failed: time left is clamped
        // at 0, the clock object is off, and one loss is recorded.
        Run(50f);
        Assert.True(Gm.inGame);
        Run(10f);
        Assert.False(Gm.inGame);
        Assert.Equal(0f, tm.left);
        Assert.Equal("0.00", tm.GetFormatedTimeMS());
        Assert.False(tm.gameObject.activeSelf);
        Assert.True(Advertisement.Banner.isShowing);
        Assert.True(Canvas("GameOverCanvas").activeSelf);
        Assert.Equal(1, Pref("_level_1_timesLost"));
        NoScriptErrors();
    }

    [Fact]
    public void PlayerReadySavesTimesPlayedAndLightsThreeThenReleaseBrake()
    {
        // Readying raises the play count from 2 to 3 at once. The lights then change at 1, 2 and 3
        // s, and the brake holds until the bar hides at 4 s.
        PlayerPrefs.SetInt(P + "_level_1_timesPlayed", 2);
        Play();
        SemaphoreBar s = Gm.semaphore;
        Gm.SetPlayerReady();
        Assert.Equal(3, Pref("_level_1_timesPlayed"));
        Run(0.95f);
        Assert.Null(s.currentlight.sprite);
        Run(0.1f);
        Assert.Same(s.onelight, s.currentlight.sprite);
        Assert.True(s.semaphoreWarm.isPlaying);
        Run(1f);
        Assert.Same(s.twolights, s.currentlight.sprite);
        Run(1f);
        Assert.Same(s.threelights, s.currentlight.sprite);
        Assert.True(s.semaphoreGo.isPlaying);
        Assert.True(Gm.brakeOnStart);
        Assert.Equal(1f, Gm.playerObject.GetComponent<VehicleController>().brakeInput);
        Run(1f);
        Assert.False(s.gameObject.activeSelf);
        Assert.False(Gm.brakeOnStart);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(true, false, 0f)]
    [InlineData(false, true, 2.5f)]
    [InlineData(false, false, -2.5f)]
    public void ResetToCheckpointOffsetsByModeAndClearsMotion(bool single, bool offset, float dz)
    {
        // Single play respawns on the checkpoint itself; multiplayer shifts it 2.5 along world z,
        // forward with offset spawning and back without. The checkpoint's 90° turn does not rotate
        // this offset.
        Play();
        Gm.overrideMultiplayer = single;
        SceneVehicleSpawner.Instance.spawnAtOffset = offset;
        Transform cp = Scenes.Obj("Checkpoint").transform;
        cp.position = new Vector3(5f, 1f, 7f);
        cp.rotation = Quaternion.Euler(0f, 90f, 0f);
        Gm.lastCheckpointSpawnPoint = cp;
        Rigidbody body = Gm.playerObject.GetComponent<Rigidbody>();
        body.velocity = new Vector3(3f, 0f, 0f);
        body.angularVelocity = Vector3.up;
        Gm.ResetCarToLastCheckpoint();
        Assert.Equal(new Vector3(5f, 1f, 7f + dz), Gm.playerObject.transform.position);
        Assert.Equal(cp.rotation, Gm.playerObject.transform.rotation);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(Vector3.zero, body.angularVelocity);
        Assert.True(Gm.playerRespawning);
        // The respawning flag clears within 0.3 s.
        Run(0.3f);
        Assert.False(Gm.playerRespawning);
        NoScriptErrors();
    }

    [Fact]
    public void RespawnAtSpawnPointCountsDownThenPlacesCarAtStart()
    {
        Play();
        GameObject red = SimulatorManager.I.GetComponent<VoxelArenaManager>().redTextLabel;
        Text label = red.GetComponentInChildren<Text>();
        Transform car = Gm.playerObject.transform;
        Rigidbody body = car.GetComponent<Rigidbody>();
        car.position = new Vector3(9f, 3f, 9f);
        body.velocity = Vector3.one;
        Gm.ResetVehicleAtSpawnPoint();
        // The countdown starts at 3 and drops by one each second. The car stays where it was until
        // the end, then returns to the start at (0, 0.5, 0) with its velocity cleared.
        Assert.Equal("Respawn in 3 sec...", label.text);
        Assert.True(red.activeSelf);
        Run(1.01f);
        Assert.Equal("Respawn in 2 sec...", label.text);
        Run(1f);
        Assert.Equal("Respawn in 1 sec...", label.text);
        Assert.Equal(new Vector3(9f, 3f, 9f), car.position);
        Run(1f);
        Assert.False(red.activeSelf);
        Assert.Equal(new Vector3(0f, 0.5f, 0f), car.position);
        Assert.Equal(Vector3.zero, body.velocity);
        car.position = new Vector3(4f, 2f, 4f);
        car.rotation = Quaternion.Euler(30f, 45f, 0f);
        // This reset is immediate and also resets the rotation to identity.
        Gm.ResetCarAtPosition();
        Assert.Equal(new Vector3(0f, 0.5f, 0f), car.position);
        Assert.Equal(Quaternion.identity, car.rotation);
        NoScriptErrors();
    }

    // The checkpoint passed last is where the car respawns.
    [Fact]
    public void CheckpointsStartAtSpawnHideMeshesIndexStopsAtLastAndRespawnIsThere()
    {
        Play(extra: () => Checkpoints(2));
        CheckpointManager cm = SimulatorManager.I.currentActiveLevel.GetComponent<CheckpointManager>();
        Assert.Equal(2, cm.totalCheckPoints);
        // The spawn point becomes checkpoint 0, so the level's two checkpoints sit at indices 1
        // and 2, with their meshes hidden.
        Assert.Same(SceneVehicleSpawner.Instance.startingPosition, cm.checkpoints[0]);
        Assert.All(cm.checkpoints.Skip(1), c => Assert.False(c.GetComponent<MeshRenderer>().enabled));
        cm.UpdateCheckpointIndex();
        Assert.Equal(1, cm.lastSpotPassedIndex);
        // Passing beyond the last checkpoint keeps the index at 2 rather than running past the end
        // of the list.
        cm.UpdateCheckpointIndex();
        cm.UpdateCheckpointIndex();
        Assert.Equal(2, cm.lastSpotPassedIndex);
        cm.checkpoints[2].position = new Vector3(8f, 0.5f, 30f);
        Gm.ResetCarToLastCheckpoint();
        Assert.Equal(new Vector3(8f, 0.5f, 30f), Gm.playerObject.transform.position);
        NoScriptErrors();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void QuitMatchRestoresTimeAndFailsRun(bool withAd)
    {
        Play();
        // Both quit paths restore a time scale of 1 and fail the run; only QuitMatch shows the
        // banner.
        Time.timeScale = 0.5f;
        if (withAd) GPGSActions.I.QuitMatch();
        else GPGSActions.I.QuitMatchNoAdSwitch();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(withAd, Advertisement.Banner.isShowing);
        Assert.False(Gm.inGame);
        Assert.True(Canvas("GameOverCanvas").activeSelf);
        Assert.Equal(1, Pref("_level_1_timesLost"));
        NoScriptErrors();
    }

    [Fact]
    public void ReceivedPlayerQuitEndsMatchOtherMessagesOnlyLogged()
    {
        Play();
        Run(0.4f);
        GPGSActions g = GPGSActions.I;
        MP_GameManager mp = g.GetComponent<MP_GameManager>();
        // The receive handler is non-public, so reflection is used; GetMethod returns null if the
        // name is not found.
        MethodInfo receive = typeof(GPGSActions).GetMethod("onRealTimeMessageReceivedEvent", BindingFlags.Instance | BindingFlags.NonPublic);
        // A non-quit message is stored along with the multiplayer clock's time, and does not end
        // the match.
        receive.Invoke(g, new object[] { "p2", Encoding.UTF8.GetBytes("P,True") });
        Assert.Equal("P,True", g._lastReceivedMessage);
        Assert.Equal(mp.timeSinceStart, g._lastMessageTime);
        Assert.True(g._lastMessageTime > 0.4f);
        Assert.False(mp.disconnectQuit);
        // PlayerQuit only ends the match while a single game is in progress; the in-progress flag
        // clears one frame later.
        g.isSingle = true;
        g._isGameInProgress = true;
        receive.Invoke(g, new object[] { "p2", Encoding.UTF8.GetBytes("PlayerQuit") });
        Assert.True(mp.disconnectQuit);
        Assert.True(g._isGameOver);
        Run(0.02f);
        Assert.False(g._isGameInProgress);
        NoScriptErrors();
    }

    [Fact]
    public void SloMoHalvesTimeThenRestoresGlobalTimeScale()
    {
        Play();
        // Slow motion runs at 0.5 for about a second and then returns to the 0.8 global scale, not
        // to 1.
        Gm.globalTimeScale = 0.8f;
        Gm.SloMo(null);
        Assert.Equal(0.5f, Time.timeScale);
        Run(0.9f);
        Assert.Equal(0.5f, Time.timeScale);
        Run(0.2f);
        Assert.Equal(0.8f, Time.timeScale);
        NoScriptErrors();
    }

    [Fact]
    public void SloMoUiBlinksEveryThreeTenthsAndHidesOnDisable()
    {
        SloMoCamUI ui = null;
        GameObject bg = null, text = null;
        Play(extra: () =>
        {
            bg = Scenes.Obj("SloMoBg");
            text = Scenes.Obj("SloMoText");
            bg.SetActive(false);
            text.SetActive(false);
            ui = Scenes.Obj("SloMoUI").AddComponent<SloMoCamUI>();
            ui.bgImg = bg;
            ui.textLabel = text;
        });
        // Play has already run 0.1 s, so these checks fall at 0.25 s (still shown), 0.35 s
        // (hidden, past 0.3) and 0.65 s (shown again, past 0.6). Disabling the component hides
        // both objects, and they stay hidden.
        Assert.True(bg.activeSelf && text.activeSelf);
        Run(0.15f);
        Assert.True(bg.activeSelf);
        Run(0.1f);
        Assert.False(bg.activeSelf || text.activeSelf);
        Run(0.3f);
        Assert.True(bg.activeSelf && text.activeSelf);
        ui.enabled = false;
        Assert.False(bg.activeSelf || text.activeSelf);
        Run(1f);
        Assert.False(bg.activeSelf || text.activeSelf);
        NoScriptErrors();
    }
}
