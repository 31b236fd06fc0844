/*
 * Drives the showroom preview. It keeps the selected index, spawns a kinematic, rotating preview
 * of the car or tank at spawnTransform, and replaces it as the player steps through the list. Cars
 * use indices from 0 and tanks from 100, so a tank index minus 100 addresses playerTanks. A
 * cooldown that Update accumulates gates every spawn and step. The step methods reset the cooldown
 * only after spawning, so the spawn call inside them is not blocked. Car steps also push the new
 * index to the upgrade panel and to the main menu handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
//in here, we can select the vehicle inside showroom scene
public class Showroom : MonoBehaviour {


	private static Showroom _Instance;
	public static Showroom Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = GameObject.FindObjectOfType<Showroom>();
			}
			return _Instance;
		}
	}


	internal GameObject[] playerCars;

	/// <summary>
	/// Shared selection: 0 and up for cars, 100 and up for tanks.
	/// </summary>
	internal int carIndex;

	public Transform spawnTransform;

	public bool arenaMode;
	public bool highwayMode;

	public GameObject currentCar;

    /// <summary>
    /// Seconds since the last successful step; spawns and steps need at least 0.5.
    /// </summary>
    private float coolDownTime; //for preventing many clicks
	public UpgradeHandler upg;
	public int carsChanged;

    private GameObject[] playerTanks;

    public bool tankMode;

    public bool warMode;

	void Start()
	{
		warMode = false;
		// War mode is switched off and saved as 0 every time the showroom starts.
		PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix () + "WarMode", 0);
		playerCars = VehicleList.Instance.playerCars;
        playerTanks = VehicleList.Instance.playerTanks;
		currentCar = GameObject.FindGameObjectWithTag ("Player");

        //set to the new car unlocked
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix () + "_newUnlock"))
		{
			int newUnlockIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix () + "_newUnlock");
			carIndex = newUnlockIndex;
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix () + "OwnedCarIndex" + newUnlockIndex.ToString(), 1);
			PlayerPrefs.DeleteKey(VehicleList.Instance.getPrefsPrefix () + "_newUnlock");
		}
        else
        {
            if (tankMode == false)
            {
                carIndex = 0;
            }
            else
            {
                carIndex = 100;
            }
        }
	}

    //SET TANK MODE UPON CLICK OF TANK BUTTON
    public void SetTankMode(bool status)
    {
         tankMode = status;
        if (status)
        {
            carIndex = 100;
        }
        else
        {
            carIndex = 0;
        }
    }

    //SET TANK NO RECOIL WHEN DRIVING NEAR ENEMY TARGET
    public void SetWarMode(bool status)
    {
        warMode = status;

        // Stored as 1 or 0 in PlayerPrefs.
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "WarMode", status ? 1 : 0);

    }

    //SET INDEX BACK TO ZERO
    public void CarIndexToZero(bool status)
    {
        // true selects the first car (0); false selects the first tank (100).
        if (status == true)
        {
            carIndex = 0;
        }
        else
        {
            carIndex = 100;
        }
    }



	void Update()
	{
        
        coolDownTime += Time.deltaTime; //increment cooldown time
	}

	//Spawn player in the showroom
	public void SpawnCar()
	{
        

		if (coolDownTime < 0.5f) //prevent spamming
        {
			return;
        }

		currentCar = GameObject.FindGameObjectWithTag ("Player");

		// Destroy is deferred until the end of the frame, so the old preview lingers for that
		// frame beside the new one.
		if(currentCar)
		{
			Destroy(currentCar);
		}

		currentCar = Instantiate(playerCars[carIndex],
											 spawnTransform.position,
											 spawnTransform.rotation);
		
		// Being kinematic keeps physics from moving the preview while ShowroomRotate turns it.
		currentCar.GetComponent<Rigidbody>().isKinematic = true; 
		currentCar.AddComponent<ShowroomRotate>();
		
		

	}

	public void RemoveShowroomRotation()
	{
		currentCar.GetComponent<ShowroomRotate> ().enabled = false;
		// Restores the spawn orientation that the rotation had changed.
		currentCar.transform.rotation = spawnTransform.rotation;
	}

	public void AddShowroomRotation()
	{
		currentCar.GetComponent<ShowroomRotate> ().enabled = true;
	}

    public void SpawnTank()
    {
        if (coolDownTime < 0.5f) //prevent spamming
        {
            return;
        }

        // The tank dummy is found by its own tag and, unlike the other previews, is not made
        // kinematic.
        currentCar = GameObject.FindGameObjectWithTag("DummyCar");

        if (currentCar)
        {
            Destroy(currentCar);
        }

        currentCar = Instantiate(VehicleList.Instance.dummySpecial,
                                             spawnTransform.position,
                                             spawnTransform.rotation);

        currentCar.AddComponent<ShowroomRotate>();

    }

    public void SpawnOneTank()
    {
        if (coolDownTime < 0.5f) //prevent spamming
        {
            return;
        }

        currentCar = GameObject.FindGameObjectWithTag("Player");

        if (currentCar)
        {
            Destroy(currentCar);
        }

        // For example, carIndex 101 spawns playerTanks[1].
        int tankIndex = carIndex - 100;

        currentCar = Instantiate(playerTanks[tankIndex],
                                             spawnTransform.position,
                                             spawnTransform.rotation);

        currentCar.GetComponent<Rigidbody>().isKinematic = true;
        currentCar.AddComponent<ShowroomRotate>();

    }

	IEnumerator changeVehicleInfo()
	{
		yield return new WaitForSeconds(0.1f);
	}

	public void positiveCarIndex()
	{
		if (coolDownTime < 0.5f) //prevent spamming
		{
			return;
		}

		// Wraps forward: with 5 cars, index 4 becomes 0.
		if(carIndex < playerCars.Length -1)
		{
			carIndex += 1;
		} else {
			carIndex = 0;
		}
		upg.selectedCarIndex = carIndex;
		MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;



		SpawnCar();

		ShowroomHandler.Instance.notEnoughCoins.SetActive(false);

		// The reset comes after SpawnCar because SpawnCar checks the same cooldown and would
		// otherwise return early.
		coolDownTime = 0.0f;

	}
	
	public void negativeCarIndex()
	{
		if (coolDownTime < 0.5f)
		{
			return;
		}

		if(carIndex > 0)
		{
			carIndex -= 1;
		} else {
			// Wraps backward: index 0 becomes the last car.
			carIndex = playerCars.Length - 1;
		}
		upg.selectedCarIndex = carIndex;
		MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;



		SpawnCar();

		ShowroomHandler.Instance.notEnoughCoins.SetActive(false);

		coolDownTime = 0.0f;
	}

    public void positiveTankIndex()
    {
        if (coolDownTime < 0.5f) //prevent spamming
        {
            return;
        }

        // The tank range is 100 to 100 + count - 1; with 3 tanks, 102 wraps to 100.
        if (carIndex < playerTanks.Length + 100 - 1)
        {
            carIndex += 1;
        }
        else
        {
            carIndex = 100;
        }

        SpawnOneTank();

        TankShowroomHandler.Instance.notEnoughCoins.SetActive(false);

        coolDownTime = 0.0f;

        MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;
    }

    public void negativeTankIndex()
    {
        if (coolDownTime < 0.5f)
        {
            return;
        }

        if (carIndex > 100)
        {
            carIndex -= 1;
        }
        else
        {
            // From 100 it wraps to the last tank, which is 102 with 3 tanks.
            carIndex = playerTanks.Length + 100 - 1;
        }

        SpawnOneTank();

        TankShowroomHandler.Instance.notEnoughCoins.SetActive(false);

        coolDownTime = 0.0f;

        MenuHandlerMainMenu.Instance.activeCarIndex = carIndex;
    }

    //destroy all cars in showroom
    public void DestroyShowroomCar()
    {
        if(currentCar)
        {
            Destroy(currentCar);
        }
        
    }

}
