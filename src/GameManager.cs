/*
 * Runs one level's session: Start loads the saved stars and star thresholds from PlayerPrefs,
 * counts the coin, energy and ring children and sets up the HUD counters, while Update copies the
 * TimeManager timer into playerTime and holds the brake until the start semaphore ends. Pickups
 * report through DeductCoins and DeductRings, and any caller can end the level through EndGame.
 * Only the first EndGame call counts, because it clears inGame. It disables the vehicle and starts
 * EndGameDelayed, which writes stats and leaderboard scores, freezes physics and shows the win or
 * game-over canvas. On a win it then works out stars, coins and the unlock count.
 */
using EVP;
using System.Collections;
using UnityEngine;


/// <summary>
/// Holds the level state in public fields, so it can be set in the Inspector; the fields under the
/// Debug headers are changed by the code at runtime.
/// </summary>
public class GameManager : ALRORIOSingleton<GameManager> {


    [Header("Global Variables")]
    public bool useGearbox = true;
    /// <summary>
    /// ResetTime restores Time.timeScale to this value after slow motion, so 0 here would leave the
    /// game frozen.
    /// </summary>
    public float globalTimeScale;
    public int globalTargetFrameRate;
    /// <summary>
    /// Set true in Start and false by the first EndGame; EndGame returns early while it is false,
    /// and TimeManager stops counting.
    /// </summary>
    public bool inGame;
    /// <summary>
    /// When true, Start treats the opponent as ready, checkpoint respawns use the exact spawn
    /// point, and wins record a best time.
    /// </summary>
    public bool overrideMultiplayer;
    public bool sendScoreAtFail;

    public bool isFreeDrive;
    public bool isRace;
    public bool isSpeedParking;
    /// <summary>
    /// Start forces this to false for races.
    /// </summary>
    public bool canFinishRace;
    public bool isCrashMode;
    public bool isArenaMode;
    public bool isArenaEndless;
    public bool isHighway;

    [Header("Arrow Off?")]
    public bool disableArrow = true;


    [Header("Tank Variables")]
    public int tankHits;
    /// <summary>
    /// Incremented once per FireTankShell call.
    /// </summary>
    public int tankTotalFired;


    [Header("Reference Manager")]
    public GameObject playerObject;
    public GameObject opponentObject;
    public CollectableObjets collectableObjects;
    public PassableRings passableRings;
    /// <summary>
    /// Matched as a substring of child names, so a child whose name contains both the coin and the
    /// energy strings is counted as both.
    /// </summary>
    public string coinObjectString;
    public string energyObjectString;
    public string ringObjectString;
    public GameObject fadePanel;
    public GameObject mpObject;

    /// <summary>
    /// Found by tag in Start; Update shows its timerText once the opponent finishes.
    /// </summary>
    public ParkingSpot parkingSpot;

    public GameObject raceInfoStaticLabel;

    /// <summary>
    /// Red while this component is active, and set back to green in OnDisable.
    /// </summary>
    public Material parkingSportParticleMat;

    [Header("Game Settings")]
    public bool collectCoinsForWin;
    public bool passRingsForWin;


    [Header("Cool Settings")]
    public bool useExplosions;
    public GameObject detonationPrefab;


    [Header("Player Settings")]
    public float totalEnergy;
    public float maxImpactSpeed;


    [Header("Score Settings")]
    public int startingScore;
    public int impactPenalty;
    public int minScoreToPass;


    [Header("Cam Settings")]
    public VehicleCameraController vcc;


    [Header("Sound Settings")]
    public AudioSource endOfLevelSound;


    [Header("Debug Checkpoint")]
    public Transform lastCheckpointSpawnPoint;
    public int lastOpponentCheckpointIndex;


    [Header("Debug MP")]
    public bool originalStart = true;
    public bool playerFinished;
    public bool opponentFinished;
    /// <summary>
    /// One-shot latch, so Update shows the opponent-finished label only once.
    /// </summary>
    public bool fireEndOnce;
    /// <summary>
    /// Copied from the TimeManager timer every frame; a win submits it in hundredths, so 12.345 s
    /// becomes 1234.
    /// </summary>
    public float playerTime;
    public float opponentTime;
    public bool playerReady;
    public bool opponentReady;
    public bool mpGameStart;
    /// <summary>
    /// One-shot latch, so the semaphore coroutine starts once instead of once per frame.
    /// </summary>
    public bool firedStartOnce;
    /// <summary>
    /// While true, Update forces full brake every frame and the TimeManager timer does not advance;
    /// SemaphoreGO clears it at the end of the countdown.
    /// </summary>
    public bool brakeOnStart = true;
    /// <summary>
    /// True for 0.25 s after a checkpoint reset.
    /// </summary>
    public bool playerRespawning;
    public bool opponentRespawning;
    public SemaphoreBar semaphore;

    [Header("Debug MP Sync")]
    public bool syncStart;

    [Header("Debug Info Coins")]
    public int totalCoinObjectsInLevel;
    public int totalCoinObjects;

    [Header("Debug Info Rings")]
    public int totalRingObjectsInLevel;
    public int totalRingObjects;

    [Header("Debug Info Stars")]
    public int oneStarTime;
    public int twoStarsTime;
    public int threeStarsTime;
    public int oneStarScore;
    public int twoStarsScore;
    public int threeStarsScore;
    /// <summary>
    /// Stars saved earlier for this level; a win pays out only the amount by which
    /// newStarsForThisLevel exceeds it.
    /// </summary>
    public int currentStarsForThisLevel;
    public int newStarsForThisLevel;

    [Header("Debug Info Other")]
    public int totalEnergyObjects;
    /// <summary>
    /// Total from AddScore, shown on the win canvas.
    /// </summary>
    public int currentScore;

    [Header("Debug Info Score")]
    public int currentLevelScore;

    private void Start() {

        // Lets EndGame run and lets TimeManager count.
        inGame = true;


        if (isRace) {
            canFinishRace = false;
        }

        // Only the exact string "Yes" turns these modes on.
        string isSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");
		string isSurvival = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSurvival");
        if (isSpecial == "Yes" || isSurvival == "Yes") {
            ALRORIOSingleton<SimulatorManager>.I.currentActiveLevel.GetComponent<LevelTime>().isEnabled = true;
        }

        // Special mode uses a fixed rotation damping of 2 and ignores vehicle velocity in the
        // camera follow.
        if (isSpecial == "Yes") {
            vcc.smoothFollowSettings.rotationDamping = 2f;
            vcc.smoothFollowSettings.followVelocity = false;
        }
        else {
            vcc.smoothFollowSettings.followVelocity = true;
        }

        parkingSportParticleMat.color = Color.red;

        mpObject.GetComponent<GPGSActions>().SendPositionUnreliable(true);

        

        Application.targetFrameRate = 60;
        currentLevelScore = startingScore;
        // Reads the key prefix + level name + "_currentLevelStars", which is 0 when the key was
        // never written.
        currentStarsForThisLevel = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + ALRORIOSingleton<SimulatorManager>.I.currentLevelName
            + "_" + "currentLevelStars");


        // Expects three comma-separated integers such as "90,60,45"; a value with fewer than three
        // parts makes the indexing throw.
        string starTimeData = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "starTimesData_" + ALRORIOSingleton<SimulatorManager>.I.currentLevelName);
        if (starTimeData != string.Empty) {
            string[] starTimes = starTimeData.Split(',');
            oneStarTime = int.Parse(starTimes[0]);
            twoStarsTime = int.Parse(starTimes[1]);
            threeStarsTime = int.Parse(starTimes[2]);
        }
        else {
            oneStarTime = 0;
            twoStarsTime = 0;
            threeStarsTime = 0;
        }

        string starScoreData = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "starScoreData_" + ALRORIOSingleton<SimulatorManager>.I.currentLevelName);
        if (starScoreData != string.Empty) {
            string[] starScores = starScoreData.Split(',');
            oneStarScore = int.Parse(starScores[0]);
            twoStarsScore = int.Parse(starScores[1]);
            threeStarsScore = int.Parse(starScores[2]);
        }
        else {
            oneStarScore = 0;
            twoStarsScore = 0;
            threeStarsScore = 0;
        }

        // Counts only direct children of the container.
        foreach (Transform child in collectableObjects.transform) {
            if (child.gameObject.name.Contains(coinObjectString)) {
                totalCoinObjects++;
                totalCoinObjectsInLevel++;
            }
            if (child.gameObject.name.Contains(energyObjectString)) {
                totalEnergyObjects++;
            }
        }

        foreach (Transform child in passableRings.transform) {
            if (child.gameObject.name.Contains(ringObjectString)) {
                totalRingObjects++;
                totalRingObjectsInLevel++;
            }
        }

        // Starts the counter at "0 / N" when coins decide the win; otherwise hides the label's
        // parent.
        if (collectCoinsForWin) {
            MenuHandlerGameplay.Instance.coinsNumberLabel.text = "0 / " + totalCoinObjectsInLevel.ToString();
        }
        else {
            MenuHandlerGameplay.Instance.coinsNumberLabel.transform.parent.gameObject.SetActive(false);
        }

        if (passRingsForWin) {
            MenuHandlerGameplay.Instance.ringsNumberLabel.text = "0 / " + totalRingObjectsInLevel.ToString();
        }
        else {
            MenuHandlerGameplay.Instance.ringsNumberLabel.transform.parent.gameObject.SetActive(false);
        }


        // Requires an object tagged ParkingSpot in the scene.
        parkingSpot = GameObject.FindGameObjectWithTag("ParkingSpot").GetComponent<ParkingSpot>();


        // Treats the opponent as ready, so the start then depends only on playerReady and
        // syncStart.
        if (overrideMultiplayer) {
            opponentReady = true;
            raceInfoStaticLabel.SetActive(false);
        }
    }

    private void OnDisable() {
        parkingSportParticleMat.color = Color.green;
    }

    private IEnumerator assignPlayerDelayed() {
        yield return new WaitForSeconds(0.1f);
        playerObject = GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>
    /// Decrements the remaining coins and shows the collected count; with 5 coins, after three
    /// calls 2 remain and the label reads "3 / 5". Reaching zero ends the level as a win, and later
    /// calls reach EndGame again but return early there.
    /// </summary>
    public void DeductCoins() {
        totalCoinObjects--;
        int coinsCollected = totalCoinObjectsInLevel - totalCoinObjects;
        MenuHandlerGameplay.Instance.coinsNumberLabel.text = coinsCollected + " / " + totalCoinObjectsInLevel.ToString();

        if (totalCoinObjects <= 0) {
            totalCoinObjects = 0;
        }


        if (totalCoinObjects == 0) {
            EndGame("Win");
        }
    }

    public void DeductRings() {
        totalRingObjects--;
        int ringsCollected = totalRingObjectsInLevel - totalRingObjects;
        MenuHandlerGameplay.Instance.ringsNumberLabel.text = ringsCollected + " / " + totalRingObjectsInLevel.ToString();

        if (totalRingObjects <= 0) {
            totalRingObjects = 0;
        }


        if (totalRingObjects == 0) {
            EndGame("Win");
        }
    }

    /// <summary>
    /// Adds to currentScore, not to currentLevelScore, which is what star scoring reads.
    /// </summary>
    public void AddScore(int amount) {
        currentScore += amount;
    }

    public Vector3 getCurrentPlayerTransformPosition(GameObject player) {
        return player.transform.position;
    }

    public Quaternion getCurrentPlayerTransformRotation(GameObject player) {
        return player.transform.rotation;
    }


    /// <summary>
    /// Freezes the vehicle and starts the end sequence; status "Win" also runs the star, coin and
    /// unlock updates.
    /// </summary>
    public void EndGame(string status) {
        if (!inGame) {
            return;
        }

        inGame = false;
        playerObject.GetComponent<VehicleController>().enabled = false;

        // The coroutine runs straight away up to its first yield, so its prefs writes, leaderboard
        // calls and canvas happen before the star processing below.
        StartCoroutine(EndGameDelayed(status));
        MenuHandlerGameplay.Instance.DisableMenu(MenuHandlerGameplay.Instance.gameplayCanvas);
        if (status == "Win") {
            // Must run before SetGameScore, because it sets the newStarsForThisLevel value that
            // SetGameScore reads.
            ProcessStarsData();
            SetGameScore(currentScore);
            SetUnlockedLevelCount();
        }
        else if (status == "Fail") {

        }
    }

    /// <summary>
    /// Raises unlockedLevelCount only on the first win of a level, for example from 3 to 4, using
    /// the passOnce flag going from 0 to 1; later wins change nothing.
    /// </summary>
    private void SetUnlockedLevelCount() {
        int timesWon = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "passOnce_" + ALRORIOSingleton<SimulatorManager>.I.currentLevelName);
        if (timesWon == 0) {
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "passOnce_" + ALRORIOSingleton<SimulatorManager>.I.currentLevelName, 1);


            int lastUnlockedCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "unlockedLevelCount");
            int newUnlockCount = lastUnlockedCount + 1;
            Debug.Log("Unlock count: " + newUnlockCount);
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "unlockedLevelCount", newUnlockCount);
        }
    }


    /// <summary>
    /// Adds the star gain to PlayerCoins; with 1 star saved and 3 earned, it adds 2. It writes
    /// nothing when the stars did not improve.
    /// </summary>
    public void SetGameScore(int currentScore) {
        int totalGameScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");

        if (newStarsForThisLevel > currentStarsForThisLevel) {
            totalGameScore += (newStarsForThisLevel - currentStarsForThisLevel);
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", totalGameScore);
        }
    }

    /// <summary>
    /// Runs synchronously until the WaitForSeconds, which only delays the log line.
    /// </summary>
    private IEnumerator EndGameDelayed(string status) {

        if (status == "Win") {
            // Single-player time trial: submits the time in hundredths and keeps the lowest time,
            // where a stored 0 means no record yet.
            if (overrideMultiplayer && !isRace && !isSpeedParking && !isArenaMode) {
                ALRORIOSingleton<GPGSActions>.I.SubmitScoreForLeaderboard(ALRORIOSingleton<SimulatorManager>.I.currentActiveLevel.GetComponent<CheckpointManager>().leaderboardID, (int)(playerTime * 100));

                string currentLevel = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName");

                // Expects a name such as "Level 7" and takes the second word as the level number;
                // a name without a space makes the indexing throw.
                string[] resultMP = currentLevel.Split(' ');
                string levelNumMP = resultMP[1];


                string keyBestTime = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNumMP + "_bestTime";
                float bestTime = PlayerPrefs.GetFloat(keyBestTime);
                if (bestTime == 0) {
                    PlayerPrefs.SetFloat(keyBestTime, playerTime);
                }
                else {
                    if (playerTime < bestTime) {
                        PlayerPrefs.SetFloat(keyBestTime, playerTime);
                    }
                }
            }
            else if (!isRace && !isSpeedParking && !isArenaMode) {
                string currentLevel = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName");
                string[] result = currentLevel.Split(' ');
                string levelNum = result[1];

                string keyTimesWon = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNum + "_timesWon";
                int timesWon = PlayerPrefs.GetInt(keyTimesWon);
                timesWon++;
                PlayerPrefs.SetInt(keyTimesWon, timesWon);

                ALRORIOSingleton<GPGSActions>.I.SubmitScoreForLeaderboard(ALRORIOSingleton<SimulatorManager>.I.currentActiveLevel.GetComponent<CheckpointManager>().leaderboardID, timesWon);
            }

            // A non-endless arena win increments the arena win total and submits it.
            if (isArenaMode && !isArenaEndless) {
                int timesWonArena = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_timesWonArena");
                int newTimesWonArena = timesWonArena + 1;
                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_timesWonArena", newTimesWonArena);
                ALRORIOSingleton<GPGSActions>.I.SubmitScoreForLeaderboard(ALRORIOSingleton<SimulatorManager>.I.currentActiveLevel.GetComponent<LevelScore>().leaderboardID, newTimesWonArena);
            }


            // Silences every AudioSource except those with a Soundtracks component.
            AudioSource[] allSources = FindObjectsOfType<AudioSource>();
            foreach (AudioSource aS in allSources) {
                if (aS.GetComponent<Soundtracks>() == null)
                    aS.enabled = false;
            }

            // Making every body kinematic stops all physics motion behind the win screen.
            Rigidbody[] allbodies = FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody aR in allbodies) {
                aR.isKinematic = true;
            }

            MenuHandlerGameplay.Instance.EnableMenu(MenuHandlerGameplay.Instance.gamewinCanvas);

            if (MenuHandlerGameplay.Instance.gamewinCanvas.GetComponentInChildren<DisplayTotal>()) {
                MenuHandlerGameplay.Instance.gamewinCanvas.GetComponentInChildren<DisplayTotal>().Display(currentScore);
            }

            // Re-enabled here because the loop above disabled it, unless it carries Soundtracks.
            endOfLevelSound.GetComponent<AudioSource>().enabled = true;
            endOfLevelSound.Play();

            yield return new WaitForSeconds(1f);
            Debug.Log("Delayed WIN");


        }
        else if (status == "Fail") {
            // A loss counts a loss for the level, using the same level-number parsing as a win.
            string currentLevel = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName");
            string[] result = currentLevel.Split(' ');
            string levelNum = result[1];

            string keyTimesLost = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNum + "_timesLost";
            int timesLost = PlayerPrefs.GetInt(keyTimesLost);
            timesLost++;
            PlayerPrefs.SetInt(keyTimesLost, timesLost);


            // Adds this round's VoxelArenaManager damage to PlayerCoins; 100 coins plus 40 damage
            // gives 140.
            int totalGameScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");
            int newTotalGameScore = totalGameScore + SimulatorManager.Instance.gameObject.GetComponent<VoxelArenaManager>().totalDamage;
            PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", newTotalGameScore);

            int roundGameScore = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "BestRoundCash");


            int thisRoundScore = SimulatorManager.Instance.gameObject.GetComponent<VoxelArenaManager>().totalDamage;
            Debug.Log("Prefs round score: " + roundGameScore + ", This Round score: " + thisRoundScore);
            // The best round is replaced only by a strictly higher damage value.
            if (thisRoundScore > roundGameScore) {
                PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "BestRoundCash", thisRoundScore);
            }


            VoxelArenaManager vam = ALRORIOSingleton<SimulatorManager>.I.gameObject.GetComponent<VoxelArenaManager>();
            // Tank is checked first, then war, with the arena leaderboard as the fallback.
            if (vam.isItTank) {
                LeaderboardManager.Instance.SubmitScoreForTank(vam.totalDamage);
            }
            else if (vam.isItWar) {
                LeaderboardManager.Instance.SubmitScoreForWar(vam.totalDamage);
            }
            else {
                LeaderboardManager.Instance.SubmitScoreForArena(vam.totalDamage);
            }

            MenuHandlerGameplay.Instance.EnableMenu(MenuHandlerGameplay.Instance.gameoverCanvas);

            AudioSource[] allSources = FindObjectsOfType<AudioSource>();
            foreach (AudioSource aS in allSources) {
                // On a loss, the object named "SoundWin" also keeps its audio.
                if (aS.GetComponent<Soundtracks>() == null && aS.name != "SoundWin")
                    aS.enabled = false;
            }

            Rigidbody[] allbodies = FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody aR in allbodies) {
                aR.isKinematic = true;
            }

            yield return new WaitForSeconds(1f);
            Debug.Log("Delayed FAIL");

        }
    }

    public void ShowInterstitial() {
        StartCoroutine(showInterstitialDelayed());
    }

    private IEnumerator showInterstitialDelayed() {
        // The int overload of Random.Range excludes its upper bound, so the delay is 0.50 to 1.19
        // seconds.
        int randomTimeInt = Random.Range(50, 120);
        float realTime = randomTimeInt / 100f;
        yield return new WaitForSeconds(realTime);
        ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
    }


    /// <summary>
    /// Speed parking is rated on time left; crash mode leaves newStarsForThisLevel unchanged.
    /// </summary>
    public void ProcessStarsData() {
        if (isSpeedParking) {
            ProcessStarsSpeed();
        }
        else if (!isCrashMode) {
            ProcessStarsScore();
        }
    }

    /// <summary>
    /// Rates the time left on the TimeManager, for example 12 gives 3 stars, 7 gives 2 and 3 gives
    /// 1, and saves only an improvement.
    /// </summary>
    private void ProcessStarsSpeed() {
        float timeLeft = ALRORIOSingleton<TimeManager>.I.left;

        if (timeLeft > 10) {
            newStarsForThisLevel = 3;
        }
        else if (timeLeft > 5 && timeLeft < 10) {
            newStarsForThisLevel = 2;
        }
        else if (timeLeft > 0.1f && timeLeft < 5) {
            newStarsForThisLevel = 1;
        }

        if (newStarsForThisLevel > currentStarsForThisLevel) {
            setNewStarsTime(newStarsForThisLevel);
        }
    }

    /// <summary>
    /// With thresholds 100, 200 and 300, a currentLevelScore of 250 gives 2 stars and 50 gives 0.
    /// </summary>
    private void ProcessStarsScore() {
        if (ALRORIOSingleton<GameManager>.I.currentLevelScore < oneStarScore) {
            newStarsForThisLevel = 0;
        }
        else if (ALRORIOSingleton<GameManager>.I.currentLevelScore >= oneStarScore && ALRORIOSingleton<GameManager>.I.currentLevelScore < twoStarsScore) {
            newStarsForThisLevel = 1;
        }
        else if (ALRORIOSingleton<GameManager>.I.currentLevelScore >= twoStarsScore && ALRORIOSingleton<GameManager>.I.currentLevelScore < threeStarsScore) {
            newStarsForThisLevel = 2;
        }
        else if (ALRORIOSingleton<GameManager>.I.currentLevelScore >= threeStarsScore) {
            newStarsForThisLevel = 3;
        }

        Debug.Log(newStarsForThisLevel);

        if (newStarsForThisLevel > currentStarsForThisLevel) {
            setNewStarsTime(newStarsForThisLevel);
        }
    }

    public void setNewStarsScore(int newStarsForThisLevel) {
        string currentLevel = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex");
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + currentLevel + "_" + "currentLevelStars", newStarsForThisLevel);
    }

    /// <summary>
    /// Saves under prefix + the saved "SceneIndex" string + "_currentLevelStars".
    /// </summary>
    public void setNewStarsTime(int newStarsForThisLevel) {
        string currentLevel = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex");
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + currentLevel + "_" + "currentLevelStars", newStarsForThisLevel);
    }


    /// <summary>
    /// In single player the car is placed 2.5 units along world z from the checkpoint, forward with
    /// spawnAtOffset and back without it; in the override mode it goes to the exact point. Zeroing
    /// both velocities stops it from keeping its old momentum.
    /// </summary>
    public void ResetCarToLastCheckpoint() {
        ALRORIOSingleton<GameManager>.I.playerRespawning = true;
        if (!ALRORIOSingleton<GameManager>.I.overrideMultiplayer) {
            if (SceneVehicleSpawner.Instance.spawnAtOffset) {
                playerObject.transform.position = new Vector3(lastCheckpointSpawnPoint.position.x, lastCheckpointSpawnPoint.position.y, lastCheckpointSpawnPoint.position.z + 2.5f);
                playerObject.transform.rotation = lastCheckpointSpawnPoint.rotation;
            }
            else {
                playerObject.transform.position = new Vector3(lastCheckpointSpawnPoint.position.x, lastCheckpointSpawnPoint.position.y, lastCheckpointSpawnPoint.position.z - 2.5f);
                playerObject.transform.rotation = lastCheckpointSpawnPoint.rotation;
            }
        }
        else {
            playerObject.transform.position = lastCheckpointSpawnPoint.position;
            playerObject.transform.rotation = lastCheckpointSpawnPoint.rotation;
        }

        playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        StartCoroutine(EndRespawnProcedure());
    }

    private IEnumerator EndRespawnProcedure() {
        yield return new WaitForSeconds(0.25f);
        playerRespawning = false;
    }

    private void Update() {
        playerTime = ALRORIOSingleton<TimeManager>.I.getTimePassed();

        // Overrides player input every frame until SemaphoreGO clears the flag.
        if (brakeOnStart) {
            playerObject.GetComponent<VehicleController>().brakeInput = 1;
        }

        if (playerReady && opponentReady && syncStart && !firedStartOnce) {
            StartCoroutine(SemaphoreGO());
            firedStartOnce = true;
        }

        if (opponentFinished && !fireEndOnce) {
            mpObject.GetComponent<MP_GameManager>().opponentEndLabel.SetActive(true);
            parkingSpot.timerText.gameObject.SetActive(true);
            fireEndOnce = true;
        }
    }

    /// <summary>
    /// Marks the player ready and increments the times-played count for the level taken from the
    /// second word of the selected level name.
    /// </summary>
    public void SetPlayerReady() {
        playerReady = true;
        string currentLevel = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName");

        string[] resultMP = currentLevel.Split(' ');
        string levelNumMP = resultMP[1];

        string keyTimesPlayed = VehicleList.Instance.getPrefsPrefix() + "_level_" + levelNumMP + "_timesPlayed";
        int timesPlayed = PlayerPrefs.GetInt(keyTimesPlayed);
        timesPlayed++;
        PlayerPrefs.SetInt(keyTimesPlayed, timesPlayed);
    }

    /// <summary>
    /// Takes four seconds: one, two and three lights show at 1, 2 and 3 s, and the brake is
    /// released at 4 s. Each AudioSource is enabled before Play because the end-of-level loops
    /// disable them.
    /// </summary>
    private IEnumerator SemaphoreGO() {
        yield return new WaitForSeconds(1);
        semaphore.currentlight.sprite = semaphore.onelight;
        semaphore.semaphoreWarm.GetComponent<AudioSource>().enabled = true;
        semaphore.semaphoreWarm.Play();

        yield return new WaitForSeconds(1);
        semaphore.currentlight.sprite = semaphore.twolights;
        semaphore.semaphoreWarm.GetComponent<AudioSource>().enabled = true;
        semaphore.semaphoreWarm.Play();

        yield return new WaitForSeconds(1);
        semaphore.currentlight.sprite = semaphore.threelights;
        semaphore.semaphoreGo.GetComponent<AudioSource>().enabled = true;
        semaphore.semaphoreGo.Play();

        yield return new WaitForSeconds(1);
        semaphore.gameObject.SetActive(false);
        brakeOnStart = false;
    }

    /// <summary>
    /// Resets the vehicle, then moves it to the start point without clearing its velocity.
    /// </summary>
    public void ResetCarAtPosition() {
        playerObject.GetComponent<VehicleController>().ResetVehicle();
        playerObject.transform.position = SceneVehicleSpawner.Instance.startingPosition.position;
        playerObject.transform.rotation = SceneVehicleSpawner.Instance.startingPosition.rotation;
    }


    public void ResetVehicleAtSpawnPoint() {
        StartCoroutine(RespawnVehiclePosition());
    }

    /// <summary>
    /// Shows a three-second countdown, one label per second, then stops the car and places it at
    /// the start point.
    /// </summary>
    private IEnumerator RespawnVehiclePosition() {
        VoxelArenaManager vam = SimulatorManager.Instance.GetComponent<VoxelArenaManager>();

        UnityEngine.UI.Text text = vam.redTextLabel.GetComponentInChildren<UnityEngine.UI.Text>();
        text.text = "Respawn in 3 sec...";
        vam.redTextLabel.SetActive(true);
        yield return new WaitForSeconds(1);
        vam.redTextLabel.SetActive(false);

        text.text = "Respawn in 2 sec...";
        vam.redTextLabel.SetActive(true);
        yield return new WaitForSeconds(1);
        vam.redTextLabel.SetActive(false);

        text.text = "Respawn in 1 sec...";
        vam.redTextLabel.SetActive(true);
        yield return new WaitForSeconds(1);
        vam.redTextLabel.SetActive(false);

        playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        playerObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        playerObject.transform.position = SceneVehicleSpawner.Instance.startingPosition.position;
        // Copies the start point's world angles into the local angles.
        playerObject.transform.localEulerAngles = SceneVehicleSpawner.Instance.startingPosition.eulerAngles;
    }


    public void AimClosestTarget() {
        // Uses whichever object FindGameObjectWithTag returns for this tag.
        GameObject target = GameObject.FindGameObjectWithTag("OtherPlayerCar");
        playerObject.GetComponent<PlayerHandler>().tankTurret.target = target.transform;
    }

    public void FireTankShell() {
        tankTotalFired++;
        playerObject.GetComponent<PlayerHandler>().tsf.FireProjectile();
    }

    public void SloMo(GameObject g) {
        StartCoroutine(ResetTime(g));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so 0.5 s at scale 0.5 lasts about one real second.
    /// </summary>
    private IEnumerator ResetTime(GameObject g) {
        Time.timeScale = 0.5f;
        yield return new WaitForSeconds(0.5f);
        Time.timeScale = ALRORIOSingleton<GameManager>.I.globalTimeScale;
    }
}
