using UnityEngine;

/// <summary>
/// Holds every vehicle prefab of the game and the prefix put in front of every PlayerPrefs key.
/// </summary>
public class VehicleList : MonoBehaviour {

    private static VehicleList _Instance;
    /// <summary>
    /// Found once on first use and cached.
    /// </summary>
    public static VehicleList Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = GameObject.FindObjectOfType<VehicleList>();
            }
            return _Instance;
        }
    }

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
