using UnityEngine;

//upgrade menu of the showroom: the car being upgraded
public class UpgradeHandler : MonoBehaviour {

    public int selectedCarIndex;    //set by the showroom when the car changes

}//end UpgradeHandler
