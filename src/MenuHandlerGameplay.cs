using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gameplay UI: counters, the gameplay, win and game over canvases, and shared sound clips.
/// </summary>
public class MenuHandlerGameplay : ALRORIOSingleton<MenuHandlerGameplay> {

    [Header("Labels")]
    public Text coinsNumberLabel;       //"collected / total" coins
    public Text ringsNumberLabel;       //"passed / total" rings

    [Header("Canvases")]
    public GameObject gameplayCanvas;
    public GameObject gamewinCanvas;
    public GameObject gameoverCanvas;

    [Header("Sound FX")]
    public AudioClip blastSFX;
    public AudioClip coinsSFX;
    public AudioClip batterySFX;

    public void EnableMenu(GameObject g)
    {
        g.SetActive(true);      //show menu
    }//end EnableMenu

    public void DisableMenu(GameObject g)
    {
        g.SetActive(false);     //hide menu
    }//end DisableMenu

}//end MenuHandlerGameplay
