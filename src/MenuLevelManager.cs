using UnityEngine;

//holds the level entries of the main menu
public class MenuLevelManager : ALRORIOSingleton<MenuLevelManager> {

    public GameObject[] menuLevels;     //one entry per level

}//end MenuLevelManager
