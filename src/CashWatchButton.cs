/*
 * On click, starts a reward video, but only after a forced wait. Each time the object is enabled,
 * the button is locked for five seconds while its label counts down, and then it is unlocked with
 * the watch prompt. The button also registers with RewardsHandler, which may hide it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class CashWatchButton : MonoBehaviour {

	private Button myButton;
	private Text watchLabel;
	private string watchText = "WATCH NOW";
	private float waitTime = 5.0f;
	private float timer;

	void OnEnable() {
        // Resetting here rather than in Start restarts the full wait each time the screen is shown
        // again.
        timer = waitTime;
	}

	void Start() {

		myButton = GetComponent<Button>();
		watchLabel = GetComponentInChildren<Text>();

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

    private void RewardedVideo() {
        RewardsHandler.Instance.StartRewardVideo ();
    }

    void Update()
    {

        // With no child Text, the countdown never runs and the button's interactable state is left
        // as it is.
        if (watchLabel)
        {
            timer -= Time.deltaTime;

            if (timer > 0)
            {

                myButton.interactable = false;
                // F1 keeps one decimal, so 3.46 seconds left shows as WAIT 3.5s.
                watchLabel.text = "WAIT " + timer.ToString("F1") + "s";

            }

            else
            {

                timer = 0;
                myButton.interactable = true;
                watchLabel.text = watchText;

            }

        }

    }

}
