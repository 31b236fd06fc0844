using UnityEngine;

//on the player's vehicle: its turret, gun, boost and boost particles
public class PlayerHandler : MonoBehaviour {

    public Turret_CS tankTurret;        //turret of the tank
    public TankShellFire tsf;           //shell launcher of the tank
    public float currentBoost;          //boost the player has
    public GameObject boostParticles;   //shown briefly on a pickup

}//end PlayerHandler
