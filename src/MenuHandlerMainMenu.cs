using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Main menu: keeps the player's coins and stores the chosen vehicle before a level loads.
/// </summary>
public class MenuHandlerMainMenu : ALRORIOSingleton<MenuHandlerMainMenu> {

    public int playerCoins;         //coins the player owns
    public Text coinsLabel;         //label showing playerCoins
    public int activeCarIndex;      //index the showroom shows (tanks 100 and up)

    // Loaded in Awake, since other scripts read playerCoins in their Start.
    void Awake()
    {
        playerCoins = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");   //load saved coins
    }//end Awake

    // Purchases, upgrades and rewards change playerCoins; the label follows it every frame.
    void Update()
    {
        coinsLabel.text = playerCoins.ToString();                                                   //show the coins
    }//end Update

    //show the showroom's current vehicle
    public void ShowroomMenu()
    {
        if (Showroom.Instance.tankMode)
        {
            Showroom.Instance.SpawnOneTank();
        }
        else
        {
            Showroom.Instance.SpawnCar();
        }
    }//end ShowroomMenu

    public void SelectCar(int index)
    {
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex", index);      //save chosen car
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial", "No");   //it is not a tank
    }//end SelectCar

    // The index is already 100-based, as it comes from Showroom.carIndex.
    public void SelectTank(int index)
    {
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex", index);      //save chosen tank
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial", "Yes");  //it is a tank
    }//end SelectTank

    public void SelectScene(string name)
    {
        SceneManager.LoadScene(name);   //load scene by name
    }//end SelectScene

}//end MenuHandlerMainMenu
