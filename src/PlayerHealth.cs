using UnityEngine;

//health of a vehicle; currentHealth / damagePerHit is the hits it can take
public class PlayerHealth : MonoBehaviour {

    public float currentHealth;
    public float damagePerHit;

}//end PlayerHealth
