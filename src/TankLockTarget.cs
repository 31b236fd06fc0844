using UnityEngine;

//UI toggle: locked, the player's turret keeps its target and stops seeking
public class TankLockTarget : MonoBehaviour {

    public bool isLocked;

    public void LockToggleOnClick()
    {
        isLocked = !isLocked;   //flip the lock
        ALRORIOSingleton<GameManager>.I.playerObject.GetComponent<PlayerHandler>().tankTurret.SetCanSeek(!isLocked);    //seek only when unlocked
    }//end LockToggleOnClick

}//end TankLockTarget
