/*
 * Places the player's vehicle at the current level's start point when the scene starts and, in
 * multiplayer, adds a randomly chosen opponent beside it. Awake caches the vehicle prefab arrays
 * and the time scale. Start resolves the saved car index and the start Transform, and Spawn
 * instantiates the vehicle, applies saved upgrades, enables it and hooks it into the camera and
 * GameManager. The opponent is created by a coroutine a moment later. Both spawns move the shared
 * startingPosition Transform itself, so the player and the opponent end up on opposite sides of
 * its original spot.
 */
using UnityEngine;
using System.Collections;
using EVP;

public class SceneVehicleSpawner : MonoBehaviour {

	/// <summary>
	/// Filled by Instance with a scene search on first access, then reused while the found object
	/// exists.
	/// </summary>
	private static SceneVehicleSpawner _Instance;
	public static SceneVehicleSpawner Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = GameObject.FindObjectOfType<SceneVehicleSpawner>();
			}
			return _Instance;
		}
	}

	public Transform startingPosition;

	/// <summary>
	/// Indices into these arrays come from the saved CarIndex; tanks are addressed by that index
	/// minus 100.
	/// </summary>
	internal GameObject[] playerCars;
	internal GameObject[] otherCars;
	internal GameObject[] playerTanks;

	internal VehicleCamera carCamera;

	public enum GameType {freeRoamMode, highwayMode, arenaMode};
	public GameType _gameType;

	public enum DayType {day, night};
	public DayType _dayType;

    private GameObject playerCar;
    private GameObject otherCar;
    public VehicleCameraController cameraObject;

    public MP_GameManager mp;

    public bool spawnAtOffset;

    public bool multiplayerEnabled = true;

    public int currentCarIndex;

	void Awake()
	{
	
		// The GameManager's global time scale is used only when an object named GameManagers
		// exists in the scene; otherwise time runs at normal speed.
		if(GameObject.Find ("GameManagers") != null)
		{
			Time.timeScale = ALRORIOSingleton<GameManager>.I.globalTimeScale;
		}
		else
		{Time.timeScale = 1f;}

		playerCars = VehicleList.Instance.playerCars;
		otherCars = VehicleList.Instance.multiplayerCars;

		playerTanks = VehicleList.Instance.playerTanks;

	}

	// Use this for initialization
	void Start () 
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so the first car is spawned on a first
		// run.
		currentCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix()+"CarIndex");

		if(ALRORIOSingleton<GameManager>.I.overrideMultiplayer)
		{
			multiplayerEnabled = false;
		}

        //select a start position on the level scene
        foreach(GameObject level in ALRORIOSingleton<SimpleLevelManager>.I.levels)
        {
            // If several levels share the current name, the last one wins; if none matches,
            // startingPosition keeps its Inspector value.
            if(level.name == ALRORIOSingleton<SimulatorManager>.I.currentLevelName)
            {
            	Debug.Log(level.name);
                startingPosition = level.transform.FindChild("Start/StartingPosition");
            }
        }

		carCamera = FindObjectOfType<VehicleCamera>();

		Spawn (PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex"));
	}

	//spawn player car here
	void Spawn(int carIndex)
	{
		// The player moves 2.5 units along world z, and the opponent coroutine later moves the
		// same Transform 5 units the other way. For example, a start z of 10 with spawnAtOffset
		// gives the player 12.5 and the opponent 7.5.
		if(!ALRORIOSingleton<GameManager>.I.overrideMultiplayer)
		{
			if(spawnAtOffset)
			{
				startingPosition.position = new Vector3(startingPosition.position.x, startingPosition.position.y, startingPosition.position.z + 2.5f);
			}
			else
			{
				startingPosition.position = new Vector3(startingPosition.position.x, startingPosition.position.y, startingPosition.position.z - 2.5f);
			}
			
		}

		string isSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");

        // Tanks share the car index space from 100 upward, so index 102 selects playerTanks[2].
        if (isSpecial == "Yes")
        {
            int tankIndex = carIndex - 100;

            playerCar = Instantiate(playerTanks[tankIndex],
									startingPosition.position,
									startingPosition.rotation);
        }
        else
        {
            //spawn the vehicle here
		    playerCar = Instantiate(playerCars[carIndex],
									startingPosition.position,
									startingPosition.rotation);



		}

		float speedValue = 0f;
		float forceValue = 0f;
		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix () + "SpeedValue_" + carIndex.ToString ())) {
			speedValue = PlayerPrefs.GetFloat (VehicleList.Instance.getPrefsPrefix () + "SpeedValue_" + carIndex.ToString ());
		}
		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix () + "ForceValue_" + carIndex.ToString ())) {
			forceValue = PlayerPrefs.GetFloat (VehicleList.Instance.getPrefsPrefix () + "ForceValue_" + carIndex.ToString ());
		}

		// Saved upgrades for this index replace the prefab values only when both are positive; a
		// missing key leaves 0 and keeps the prefab defaults.
		if (speedValue > 0f && forceValue > 0f) {
			playerCar.GetComponent<VehicleController> ().maxSpeedForward = speedValue;
			playerCar.GetComponent<VehicleController> ().maxDriveForce = forceValue;
		}

        //set the car camera here
        MonoBehaviour[] scripts = playerCar.GetComponents<MonoBehaviour>();

        // GetComponents reads only the root object, so scripts on child objects keep their current
        // enabled state.
        foreach(MonoBehaviour script in scripts)
        {
            script.enabled = true;

        }
        
        // The tags are searched across the whole scene after instantiation, and the first match is
        // used. A tank follows its turret without velocity-based smoothing.
        if (isSpecial == "Yes")
        {
            cameraObject.target = GameObject.FindGameObjectWithTag("Turret").transform;
            cameraObject.smoothFollowSettings.followVelocity = false;
            cameraObject.targetFixedPosition = GameObject.FindGameObjectWithTag("FPView").transform;
        }
        else
        {
            cameraObject.target = GameObject.FindGameObjectWithTag("CamTargetCOM").transform;
            cameraObject.targetFixedPosition = GameObject.FindGameObjectWithTag("FPView").transform;
        }
		if(GameObject.Find("GameManagers") != null)
		{
			ALRORIOSingleton<GameManager>.I.playerObject = playerCar;
			ALRORIOSingleton<GameManager>.I.lastCheckpointSpawnPoint = startingPosition.transform;

			// Without the gearbox, the gear UI is hidden and input switches to continuous
			// forward-and-reverse.
			if(!ALRORIOSingleton<GameManager>.I.useGearbox)
			{
				ALRORIOSingleton<GearBoxUI>.I.gearboxButton.gameObject.SetActive(false);
				ALRORIOSingleton<GearBoxUI>.I.gameObject.SetActive(false);
				playerCar.GetComponent<VehicleStandardInput>().continuousForwardAndReverse = true;
			}
		}

		if(multiplayerEnabled)
		{
			// Integer division maps each block of 9 picks to one index, so every opponent is
			// equally likely. With 3 cars, pick runs from 0 to 26, and 18 to 26 give index 2.
			int pick = Random.Range(0, otherCars.Length * 9);
			int otherCarIndex = Mathf.FloorToInt(pick / 9);

			SpawnOtherCarByIndex(otherCarIndex);
		}

		if(ALRORIOSingleton<GameManager>.I.syncStart)
		{
			ALRORIOSingleton<GameManager>.I.brakeOnStart = true;
		}
	}

	//spawn another car to challenge the player
	public void SpawnOtherCarByIndex(int carIndex)
	{
		StartCoroutine(SpawnOtherCarDelayed(carIndex));
	}

	IEnumerator SpawnOtherCarDelayed(int carIndex)
	{
		// The opponent appears 0.05 seconds later, after Spawn has returned and the player car
		// exists.
		yield return new WaitForSeconds(0.05f);

		if (!ALRORIOSingleton<GameManager> .I.overrideMultiplayer) {

			if(spawnAtOffset)
			{
				startingPosition.position = new Vector3(startingPosition.position.x, startingPosition.position.y, startingPosition.position.z - 5f);
			}
			else
			{
				startingPosition.position = new Vector3(startingPosition.position.x, startingPosition.position.y, startingPosition.position.z + 5f);
			}
				
		}

		otherCar = Instantiate(otherCars[carIndex], 
										   startingPosition.position, 
										   startingPosition.rotation);
        //get respective AI patrol the same as the MP turn
        mp.otherPlayerCar = otherCar;
        mp.opController = otherCar.GetComponent<s_Waypoints_MP>();
        ALRORIOSingleton<GameManager>.I.opponentObject = otherCar;
	}
}
