/*
 * On click, opens the reward start screen and hands RewardsHandler this button's parent as the
 * view to restore afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class CashStartButton : MonoBehaviour
{

    private Button myButton;

	// Use this for initialization
	void Start () {

        myButton = GetComponent<Button>();
		// The button registers only when a RewardsHandler exists, and then 0.05 seconds late;
		// RegisterButton then shows or hides it.
		if (RewardsHandler.Instance)
		{
			StartCoroutine (RegisterButtonDelayed ());
		}

        myButton.onClick.AddListener(() => {
            RewardedVideo();
        });
	}

	private IEnumerator RegisterButtonDelayed()
	{
		yield return new WaitForSeconds (0.05f);
		RewardsHandler.Instance.RegisterButton (gameObject);
	}

    private void RewardedVideo()
    {

        RewardsHandler.Instance.LoadStartWatchView(transform.parent.gameObject);

    }
	
}
