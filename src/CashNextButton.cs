/*
 * On click, hides this button's parent object and reactivates RewardsHandler's lastActiveView,
 * returning from a reward result view to the menu it replaced.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CashNextButton : MonoBehaviour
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

        transform.parent.gameObject.SetActive(false);
        RewardsHandler.Instance.lastActiveView.SetActive(true);

    }

}
