/*
 * Holds match state for play-services sessions and routes level choice, quitting and leaderboard
 * submission. QuickSceneMatch and QuickSceneMatchSingle store the chosen level in player prefs.
 * The single variant loads GameSceneSP at once. The multiplayer variant only clears isSingle and
 * leaves the scene change to Update, which loads GameSceneMP once _isGameInProgress is set. The
 * callbacks below drive that flag: a completed waiting room sets it to the result, a disconnect
 * clears it, and a received PlayerQuit message sets _isGameOver. Update turns _isGameOver into a
 * one-time clearing of the in-progress flag.
 */
using UnityEngine;
using System;
using System.Text;
using Prime31;

public class GPGSActions : ALRORIOSingleton<GPGSActions>
{
    public string lead_ID;

    /// <summary>
    /// Set by onWaitingRoomCompletedEvent and cleared by a disconnect or by game over; while true
    /// in multiplayer, Update loads the multiplayer scene.
    /// </summary>
    public bool _isGameInProgress = false;
    public bool _isGameOver = false;

    /// <summary>
    /// Latch that makes the game-over handling in Update run only once per instance.
    /// </summary>
    bool callOverOnce = false;

    public string _lastReceivedMessage = string.Empty;
    public float _lastMessageTime = 0f;

    /// <summary>
    /// Decides which scene Update may load: when true, the multiplayer scene load is skipped.
    /// </summary>
    public bool isSingle;

    public void AuthUser()
    {

    }

    public void ShowLeaderboard(string leaderboardID)
    {

    }

    public void LoadScoresForLeaderboard(string lead_ID)
    {

    }

    public void SubmitLeaderboardScore(int score)
    {

    }

    public void SubmitScoreForLeaderboard(string lid, int score)
    {
        PlayGameServices.submitScore(lid, score, "");
    }

    public void ShowLeaderboards()
    {
    }

    public void GetLeaderBoardMeta()
    {

    }

    public void StartQuickMatch()
    {
    }

    public string GetCurrentParticipantId()
    {

        return string.Empty;

    }

    public void ShowShare(string url)
    {

    }

    public void SendMessageUnreliable()
    {
        byte[] bytesToSendRaw = Encoding.UTF8.GetBytes("Current time: " + System.DateTime.Now);
    }

    public void SendTransformUnreliable(string code, float ppX, float ppY, float ppZ, float prX, float prY, float prZ, float pvX, float pvY, float pvZ, float swI, float gI, float bI, bool forward, int lcp)
    {
        byte[] bytesToSendRaw = Encoding.UTF8.GetBytes(code + "," + ppX.ToString("F2") + "," + ppY.ToString("F2") + "," + ppZ.ToString("F2") + "," + prX.ToString("F2") + "," + prY.ToString("F2") + "," + prZ.ToString("F2") + "," + pvX.ToString("F2") + "," + pvY.ToString("F2") + "," + pvZ.ToString("F2") + "," + swI.ToString("F2") + "," + gI.ToString("F2") + "," + bI.ToString("F2") + "," + forward.ToString() + "," + lcp.ToString());
    }

    public void SendInputUnreliable(float steer, float throttle, float brake)
    {
        byte[] bytesToSendRaw = Encoding.UTF8.GetBytes("I," + steer + "," + throttle + "," + brake);
    }

    public void SendPositionUnreliable(bool status)
    {
        byte[] bytesToSendRaw = Encoding.UTF8.GetBytes("P," + status);
    }

    public void SendQuitUnreliable()
    {
        byte[] bytesToSendRaw = Encoding.UTF8.GetBytes("PlayerQuit");
    }

    public void SendCarIdReliable(int carIndex)
    {

        byte[] bytesToSendRaw = Encoding.UTF8.GetBytes("C," + carIndex);
    }

    public void LeaveRoom()
    {
    }

    void Start()
    {
    }

    public bool IsSignedIn()
    {

        // Reads the sign-in flag straight from PlayGameServices; CheckLoggedUI uses this to choose
        // a menu.
        return PlayGameServices.isSignedIn;

    }

    public void QuickSceneMatch(string levelNum)
    {

        // Both keys get the same value, "Level " plus the argument, so "3" is stored as "Level 3".
        // The keys carry the VehicleList prefix.
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + levelNum);
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + levelNum);

        isSingle = false;

    }

    public void QuickSceneMatchSingle(string levelNum)
    {

        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SceneIndex", "Level " + levelNum);
        PlayerPrefs.SetString(VehicleList.Instance.getPrefsPrefix() + "SelectedLevelGameObjectName", "Level " + levelNum);

        isSingle = true;
        // Unlike QuickSceneMatch, this variant changes scene itself instead of waiting for Update.
        Application.LoadLevel("GameSceneSP");

    }

    public void QuitMatchMainMenu()
    {

    }

    public void QuitMatch()
    {

        // Resets timeScale to 1 so that EndGame and the following screens run at normal speed even
        // if the game was paused.
        Time.timeScale = 1f;

        ALRORIOSingleton<AdManager>.I.DisplayBanner();

        ALRORIOSingleton<GameManager>.I.EndGame("Fail");

    }

    public void QuitMatchNoAdSwitch()
    {

        Time.timeScale = 1f;
        ALRORIOSingleton<GameManager>.I.EndGame("Fail");

    }

    // Update is called once per frame
    void Update()
    {

        // This check repeats every frame while both conditions hold, so the flag must be cleared
        // to stop further loads.
        if (_isGameInProgress == true && isSingle == false)
        {
            Application.LoadLevel("GameSceneMP"); //start the gameplay scene
        }

        // Runs only on the first frame after game over: it ends the in-progress state, and
        // callOverOnce keeps it from repeating.
        if (_isGameOver == true && callOverOnce == false)
        {
            _isGameInProgress = false;
            callOverOnce = true;
        }

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {

    }

    void onWaitingRoomCompletedEvent(bool didSucceed)
    {

        // A failed waiting room leaves the flag false, so no match scene is loaded.
        _isGameInProgress = didSucceed;

    }

    void onDisconnectedOrLeftRoom()
    {
        _isGameInProgress = false;
    }

    void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] message)
    {
        string str = Encoding.UTF8.GetString(message);
        _lastReceivedMessage = string.Format(str);
        // The arrival time is taken from the MP_GameManager on the same object, which must exist
        // or this line throws.
        _lastMessageTime = gameObject.GetComponent<MP_GameManager>().timeSinceStart;

        // Only the exact text PlayerQuit ends the match; any other payload is just stored as the
        // last message.
        if (str == "PlayerQuit")
        {

            _isGameOver = true;
            gameObject.GetComponent<MP_GameManager>().disconnectQuit = true;

        }

    }

}
