using UnityEngine;
using UnityEngine.UI;

//the level's parking spot (tagged "ParkingSpot")
public class ParkingSpot : MonoBehaviour {

    public Text timerText;      //timer shown when the opponent has finished

}//end ParkingSpot
