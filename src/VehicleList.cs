using UnityEngine;

/// <summary>
/// Holds every vehicle prefab of the game and the prefix put in front of every PlayerPrefs key.
/// </summary>
public class VehicleList : ALRORIOSingleton<VehicleList> {

    public string prefsPrefix;              //prefix of every PlayerPrefs key, set in the scene

    public GameObject[] playerCars;         //cars, CarIndex 0 and up
    public GameObject[] playerTanks;        //tanks, CarIndex 100 and up
    public GameObject[] multiplayerCars;    //opponent cars in race levels
    public GameObject[] opponentCars;       //AI cars in the arena
    public GameObject dummySpecial;         //display tank of the showroom

    public string getPrefsPrefix()
    {
        return prefsPrefix;
    }//end getPrefsPrefix

}//end VehicleList
