/*
 * Applies a car's saved upgrade values to the spawned tank. Start reads the stored car index and
 * sets the vehicle's forward top speed at once. A coroutine then waits 0.1 seconds and sets the
 * shell force and the turret turn rate.
 */
using UnityEngine;
using System.Collections;

public class TankUpgrades : MonoBehaviour {
		/// <summary>
		/// vc is fetched in Start from the same GameObject, while turret and tsf are only ever set
		/// through the Inspector.
		/// </summary>
		public EVP.VehicleController vc;
		public Turret_CS turret;
		public TankShellFire tsf;

	// Use this for initialization
	void Start () {
		vc = GetComponent<EVP.VehicleController>();


		// GetInt returns 0 when the key is missing, so the car index falls back to 0.
		int carIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex");


		float currentSpeedUpgradeValue = 0f;
		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix() + "SpeedValue_" + carIndex.ToString ())) {
			currentSpeedUpgradeValue = PlayerPrefs.GetFloat (VehicleList.Instance.getPrefsPrefix() + "SpeedValue_" + carIndex.ToString ());
		}
			Debug.Log ("currentSpeedUpgradeValue=" + currentSpeedUpgradeValue);
			// A missing key leaves the value at 0, which keeps the controller's own top speed.
			if(currentSpeedUpgradeValue != 0){
			vc.maxSpeedForward = currentSpeedUpgradeValue;
		}

		StartCoroutine (ApplyUpgradeValues ());
		
	}

	IEnumerator ApplyUpgradeValues (){
		// WaitForSeconds uses scaled time, so this delay stretches when Time.timeScale is below 1
		// and never ends while it is 0.
		yield return new WaitForSeconds(0.1f);

		int carIndex = 0;
		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix () + "CarIndex")) {
			carIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex");
		}

		float currentForceUpgradeValue = 0f;
		float currentAimUpgradeValue = 0f;


		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix() + "ShootForceValue_" + carIndex.ToString())) {
			currentForceUpgradeValue = PlayerPrefs.GetFloat (VehicleList.Instance.getPrefsPrefix () + "ShootForceValue_" + carIndex.ToString ());
		}
		if (PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix () + "AimSpeedValue_" + carIndex.ToString ())) {
			currentAimUpgradeValue = PlayerPrefs.GetFloat (VehicleList.Instance.getPrefsPrefix () + "AimSpeedValue_" + carIndex.ToString ());
		}
		// Each value is applied when it is saved; a missing or zero one leaves the prefab's value.
		if(currentForceUpgradeValue != 0){
			tsf.shellForce = currentForceUpgradeValue;
		}
		if(currentAimUpgradeValue != 0){
			turret.turretDegreesPerSecond = currentAimUpgradeValue;
		}

	}



}
