using UnityEngine;

//holds every level object of the game scene
public class SimpleLevelManager : ALRORIOSingleton<SimpleLevelManager> {

    public GameObject[] levels;     //level objects, each named like "Level 1"

}//end SimpleLevelManager
