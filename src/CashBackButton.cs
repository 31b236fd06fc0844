/*
 * On click, closes the reward start screen and reactivates the view that
 * RewardsHandler.LoadStartWatchView stored in lastActiveView, undoing that call's swap.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CashBackButton : MonoBehaviour
{

    private Button myButton;

    // Use this for initialization
    void Start()
    {

        myButton = GetComponent<Button>();

        myButton.onClick.AddListener(() => {
            BackToLastMenu();
        });
    }

    private void BackToLastMenu()
    {

        RewardsHandler.Instance.rewardStartScreen.SetActive(false);
        RewardsHandler.Instance.lastActiveView.SetActive(true);

    }

}
