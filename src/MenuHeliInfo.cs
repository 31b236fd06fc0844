/*
 * Shows the player vehicle's name, without the "(Clone)" suffix, and its hull armor, which is
 * currentHealth divided by damagePerHit and formatted with N0 (for example 100 / 20 gives "5").
 * Start and ChangeVehicleInfo compute the same text, so calling ChangeVehicleInfo after a vehicle
 * swap refreshes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHeliInfo : ALRORIOSingleton<MenuHeliInfo> {
    void Start() {
        GameObject vehicleObj = GameObject.FindGameObjectWithTag("Player");

        PlayerHealth ph = vehicleObj.GetComponent<PlayerHealth>();
        string hullArmor = (ph.currentHealth / ph.damagePerHit).ToString("N0");

        string vehicleName = vehicleObj.name;
        vehicleName = vehicleName.Replace("(Clone)", string.Empty);
        gameObject.GetComponent<Text>().text = vehicleName + "\n\r" + "Hull Armor: " + hullArmor;
    }

    public void ChangeVehicleInfo() {
        GameObject vehicleObj = GameObject.FindGameObjectWithTag("Player");

        PlayerHealth ph = vehicleObj.GetComponent<PlayerHealth>();
        string hullArmor = (ph.currentHealth / ph.damagePerHit).ToString("N0");

        string vehicleName = vehicleObj.name;
        vehicleName = vehicleName.Replace("(Clone)", string.Empty);
        gameObject.GetComponent<Text>().text = vehicleName + "\n\r" + "Hull Armor: " + hullArmor;
    }
}
