using UnityEngine;

//on an arena level: the leaderboard its wins are sent to
public class LevelScore : MonoBehaviour {

    public string leaderboardID;

}//end LevelScore
