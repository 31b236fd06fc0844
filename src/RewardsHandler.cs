/*
 * Controls a timed rewarded-video offer that gives coins. Start reads the time of the last reward
 * from prefs and stores the elapsed seconds in total. Buttons register later, and each
 * registration shows or hides every button according to whether total has reached
 * differenceInSeconds. A button opens the start screen through LoadStartWatchView.
 * StartRewardVideo plays an ad from AdManager or Unity Ads. For the Unity Ads path, a finished ad
 * calls TriggerReward. That call pays out, saves coins and the current time, hides the buttons and
 * resets total, so the offer stays closed until a later Start finds enough time has passed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class RewardsHandler : MonoBehaviour
{

    static RewardsHandler _Instance;

    public bool useUnity = false;

    public List<GameObject> rewardScreens = new List<GameObject>();
    public List<GameObject> rewardButtons = new List<GameObject>();

    public int rewardAmount;
    public AudioClip rewardClip;

    public GameObject rewardStartScreen;
    public GameObject rewardOKView;
    public GameObject rewardNOKView;
    public GameObject lastActiveView;

    /// <summary>
    /// Cooldown in seconds between rewards; 10800 is three hours.
    /// </summary>
    public int differenceInSeconds = 10800;

    /// <summary>
    /// Seconds since the last reward, computed once in Start and not updated as time passes.
    /// </summary>
    private int total = 0;

    public static RewardsHandler Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = FindObjectOfType<RewardsHandler>();
            return _Instance;
        }
    }

    // Use this for initialization
    void Start()
    {

        DateTime prefRewardTime = GetPrefString();

        DateTime currentTime = DateTime.Now;

        // The elapsed time is computed here for the buttons that register later; TriggerReward sets
        // it back to 0.
        total = CalcTimeDiff(currentTime, prefRewardTime);

        Debug.Log("Diff in seconds between: " + currentTime + " and " + prefRewardTime + " === " + total + " seconds.");

    }

    public void StartRewardVideo()
    {

        // With useUnity off, nothing is shown when AdManager has no rewarded video ready, but the
        // log line below still runs.
        if (!useUnity)
        {
            if (ALRORIOSingleton<AdManager>.I.isRewardedReady)
            {

                ALRORIOSingleton<AdManager>.I.ShowRewardedVideo();

            }

        }

        else
        {

            ShowUnityRewardedAd();

        }

        Debug.Log("Reward Ad Show...");

    }

    public void TriggerReward()
    {

        // The result view replaces the start screen; lastActiveView is left for CashNextButton to
        // restore.
        rewardStartScreen.SetActive(false);
        rewardOKView.SetActive(true);

        SoundEffects(rewardClip);

        MenuHandlerMainMenu.Instance.playerCoins += rewardAmount;
        MenuHandlerMainMenu.Instance.coinsLabel.text = MenuHandlerMainMenu.Instance.playerCoins.ToString();

        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins);

        // This hides every registered button right away, so the offer cannot be used twice in one
        // session.
        foreach (GameObject button in rewardButtons)
        {
            button.SetActive(false);
        }

        // Stores the current time in the same dotted form that GetPrefString parses on the next
        // Start.
        string prefRewardTime = FormatPrefString(DateTime.Now);
        writePrefString(prefRewardTime);
        total = 0;

    }

    private void SoundEffects(AudioClip sfxClip)
    {

        // A throwaway object per sound, named after the clip and parented at this handler's
        // origin; spatialBlend 0 makes it play as 2D.
        GameObject tempAudio = new GameObject(sfxClip.name);

        tempAudio.AddComponent<AudioSource>();

        tempAudio.transform.parent = transform;
        tempAudio.transform.localPosition = Vector3.zero;

        tempAudio.GetComponent<AudioSource>().spatialBlend = 0.0f;
        tempAudio.GetComponent<AudioSource>().volume = 0.8f;
        tempAudio.GetComponent<AudioSource>().clip = sfxClip;
        tempAudio.GetComponent<AudioSource>().Play();

        // Removes the object once the clip has had time to finish.
        Destroy(tempAudio, sfxClip.length);

    }

    public void RegisterButton(GameObject button)
    {
        rewardButtons.Add(button);
        // Each registration reapplies the rule to all buttons so far, so earlier ones are updated
        // as well.
        CheckButtonsStatus();
    }

    public void RegisterScreen(GameObject screen)
    {
        rewardScreens.Add(screen);
    }

    void CheckButtonsStatus()
    {

        // Example: with total 12000 and the limit 10800, all buttons show; with 9000, all are
        // hidden.
        if (total >= differenceInSeconds)
        {

            foreach (GameObject button in rewardButtons)
            {

                button.SetActive(true);

            }

        }

        else
        {

            foreach (GameObject button in rewardButtons)
            {

                button.SetActive(false);

            }

        }

    }

    public DateTime GetPrefString()
    {

        // With no stored key, the fixed time below is returned, so a first run counts as long past
        // the cooldown.
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime"))
        {

            string prefRewardTime = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime");
            // Expects the "d.M.yyyy.H.m.s" form written by FormatPrefString. A malformed value
            // throws.
            string[] parts = prefRewardTime.Split('.');
            int year = int.Parse(parts[2]);
            int month = int.Parse(parts[1]);
            int day = int.Parse(parts[0]);
            int hour = int.Parse(parts[3]);
            int minute = int.Parse(parts[4]);
            int second = int.Parse(parts[5]);

            return new DateTime(year, month, day, hour, minute, second);
        }

        else {

            return new DateTime(2017, 1, 1, 0, 0, 0);

        }

    }

    public string FormatPrefString(DateTime t)
    {

        // Fields have no zero padding, so a time of 14:07:09 gives "14.7.9" for the last three
        // parts.
        return t.Day + "." + t.Month + "." + t.Year + "." + t.Hour + "." + t.Minute + "." + t.Second;

    }

    public void writePrefString(string s)
    {

        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "RewardVideoTime", s);

    }

    /// <summary>
    /// The real seconds between the two times. For example, Jan 31 23:00 to Feb 1 01:00 gives 7200.
    /// </summary>
    public int CalcTimeDiff(DateTime now, DateTime before)
    {

        // The int cast drops fractional seconds, and the result is negative if before is later
        // than now.
        return (int)(now - before).TotalSeconds;

    }

    public void LoadStartWatchView(GameObject lastView)
    {

        // The view is remembered before it is hidden, so CashBackButton or CashNextButton can
        // restore it.
        rewardStartScreen.SetActive(true);
        lastActiveView = lastView;
        lastView.SetActive(false);

    }

    public void ShowUnityRewardedAd()
    {

        // If the placement is not ready, nothing happens and no callback follows.
        if (Advertisement.IsReady("rewardedVideo"))
        {

            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);

        }

    }

    public void ShowUnityAd()
    {

        if (Advertisement.IsReady("video"))
        {

            Advertisement.Show("video");

        }

    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {

            // Only a finished ad pays out; a skipped or failed ad is just logged.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                TriggerReward();

                break;

            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;

            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;

        }
    }

}
