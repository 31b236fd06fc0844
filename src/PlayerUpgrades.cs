using UnityEngine;

/// <summary>
/// Has no behaviour; upgrade purchases live in TankUpgradeHandler and applying them to the tank in
/// TankUpgrades.
/// </summary>
public class PlayerUpgrades : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}



}
