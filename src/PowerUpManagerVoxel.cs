using UnityEngine;

/// <summary>
/// On the SimulatorManager object, next to VoxelArenaManager: receives PowerUpVoxel's messages
/// (the pickup is the argument) and drops health where opponents are crushed.
/// </summary>
public class PowerUpManagerVoxel : MonoBehaviour {

    public GameObject healthPowerUp;    //health pickup to drop
    public int healthDropChance;        //chance in percent

    public void RepairPowerUp(GameObject powerUp)
    {
        GetComponent<VoxelArenaManager>().UpdatePlayerHealth();     //repair player
    }//end RepairPowerUp

    public void BoostPowerUp(GameObject powerUp)
    {
        GetComponent<VoxelArenaManager>().UpdatePlayerBoost();      //add boost
    }//end BoostPowerUp

    public void CoinCollected(GameObject coin)
    {
        // Reads and writes the saved coins directly, so MenuHandlerMainMenu.playerCoins sees the
        // new total only at its next Awake.
        int coins = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins");
        coins += coin.GetComponent<PowerUpVoxel>().coinValue;                                  //add the coin's value
        PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", coins);      //and save
    }//end CoinCollected

    public void DropHealth(Transform at)
    {
        if (Random.Range(0, 100) < healthDropChance)    //0..99, so 100 always drops and 0 never
        {
            // The drop keeps the prefab's own rotation.
            Instantiate(healthPowerUp, at.position, healthPowerUp.transform.rotation);
        }
    }//end DropHealth

}//end PowerUpManagerVoxel
