using UnityEngine;

//multiplayer match state, beside GPGSActions
public class MP_GameManager : MonoBehaviour {

    public GameObject opponentEndLabel;     //shown when the opponent has finished
    public float timeSinceStart;            //seconds since the match started
    public bool disconnectQuit;             //the opponent quit
    public GameObject otherPlayerCar;       //the opponent's car
    public s_Waypoints_MP opController;     //the opponent's waypoint driver

    void Update()
    {
        // Time.deltaTime is scaled, so with Time.timeScale at 0 this count stops.
        timeSinceStart += Time.deltaTime;   //count up every frame
    }//end Update

}//end MP_GameManager
