using UnityEngine;

/// <summary>
/// Picks the level saved in the menu and turns on only that level. VoxelArenaManager and
/// PowerUpManagerVoxel sit on the same object.
/// </summary>
public class SimulatorManager : ALRORIOSingleton<SimulatorManager> {

    public string currentLevelName;         //name of the selected level object
    public GameObject currentActiveLevel;   //the selected level object

    // Done in Awake, since other scripts read the level in their Start.
    void Awake()
    {
        currentLevelName = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName");

        foreach (GameObject level in ALRORIOSingleton<SimpleLevelManager>.I.levels)
        {
            if (level.name == currentLevelName)
            {
                currentActiveLevel = level;     //this is our level
                level.SetActive(true);
            }
            else
            {
                level.SetActive(false);         //the others are off
            }
        }
    }//end Awake

}//end SimulatorManager
