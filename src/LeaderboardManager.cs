/*
 * Wraps three play-services leaderboards and picks one according to the showroom mode. Silent
 * authentication is tried only in the scene with build index 0. The Instance property finds the
 * component lazily. ShowLeaderboards routes to one of the three Show methods, and each Submit
 * method posts to its own board.
 */
using UnityEngine;
using Prime31;

public class LeaderboardManager : MonoBehaviour
{

    static LeaderboardManager _Instance;

    public string leaderboardArena = "YOUR_ARENA_LEADERBOARD_ID";
    public string leaderboardTank = "YOUR_TANK_LEADERBOARD_ID";
    public string leaderboardWar = "YOUR_WAR_LEADERBOARD_ID";

    public static LeaderboardManager Instance
    {
        get
        {
            // The lookup runs until an instance is found and is cached after that; with none in
            // the scene, Instance returns null.
            if (_Instance == null)
                _Instance = FindObjectOfType<LeaderboardManager>();
            return _Instance;
        }
    }

    // Use this for initialization
    void Start()
    {

        // Limits the sign-in attempt to the first scene in the build, so it is not repeated when
        // other scenes start.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
        {

            PlayGameServices.attemptSilentAuthentication();

        }

    }

    public void ShowLeaderboards()
    {

        // Tank mode is checked first, so if tankMode and warMode are both set, the tank board is
        // shown; with neither set, the arena board is shown.
        if (Showroom.Instance.tankMode)
        {

            ShowLeaderboardTank();

        }

        else if (Showroom.Instance.warMode)
        {

            ShowLeaderboardWar();

        }

        else
        {

            ShowLeaderboardArena();

        }

    }

    public void ShowLeaderboardArena()
    {

        PlayGameServices.showLeaderboard(leaderboardArena);

    }

    public void ShowLeaderboardTank()
    {

        PlayGameServices.showLeaderboard(leaderboardTank);

    }

    public void ShowLeaderboardWar()
    {

        PlayGameServices.showLeaderboard(leaderboardWar);

    }

    public void SubmitScoreForArena(int score)
    {

        PlayGameServices.submitScore(leaderboardArena, score, "");

    }

    public void SubmitScoreForTank(int score)
    {

        PlayGameServices.submitScore(leaderboardTank, score, "");

    }

    public void SubmitScoreForWar(int score)
    {

        PlayGameServices.submitScore(leaderboardWar, score, "");

    }

}
