/*
 * Reads the sign-in state from GPGSActions and swaps menus. The chosen menu is activated before
 * currentMenu is hidden.
 */
using UnityEngine;

/// <summary>
/// Sends the player to nextMenu when signed in, and to notLoggedMenu otherwise.
/// </summary>
public class CheckLoggedUI : MonoBehaviour
{

    public GameObject currentMenu;
    public GameObject nextMenu;
    public GameObject notLoggedMenu;

    public bool showShowroom;

    public void CheckSignStatusAndLoadMenu()
    {

        bool status = ALRORIOSingleton<GPGSActions>.I.IsSignedIn();

        if (status)
        {

            nextMenu.SetActive(true);
            currentMenu.SetActive(false);

            // This applies only on a successful check; it also asks MenuHandlerMainMenu to open
            // its showroom after the swap.
            if (showShowroom)
            {

                MenuHandlerMainMenu.Instance.ShowroomMenu();

            }

        }

        else
        {

            notLoggedMenu.SetActive(true);
            currentMenu.SetActive(false);

        }

    }

}
