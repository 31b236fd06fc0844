using UnityEngine;

public class CashStartScreen : MonoBehaviour {

    /// <summary>
    /// Asks for an ad each time the screen is shown, so one may be ready by the time the watch
    /// button unlocks.
    /// </summary>
    void OnEnable()
    {

        if (ALRORIOSingleton<AdManager>.I)
        {

            ALRORIOSingleton<AdManager>.I.RequestRewardedVideo();

        }

    }

	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update () {
	
	}
}
