using UnityEngine;
using UnityEngine.UI;

//gearbox UI, hidden when the level plays without a gearbox
public class GearBoxUI : ALRORIOSingleton<GearBoxUI> {

    public Button gearboxButton;    //the gear change button

}//end GearBoxUI
