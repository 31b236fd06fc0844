using UnityEngine;

/// <summary>
/// The level's time limit. Once enabled (special and survival runs), it hands the limit to the
/// TimeManager one time, so the run can run out of time.
/// </summary>
public class LevelTime : MonoBehaviour {

    public bool isEnabled;          //set by GameManager
    public float timeLimit;         //seconds to complete the level

    private bool timeGiven;         //limit handed over already

    void Update()
    {
        if (isEnabled && !timeGiven)
        {
            ALRORIOSingleton<TimeManager>.I.timeToComplete = timeLimit;     //give the limit to the timer
            timeGiven = true;                                               //only once
        }
    }//end Update

}//end LevelTime
