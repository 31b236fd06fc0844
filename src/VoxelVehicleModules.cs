using UnityEngine;
/*
	VoxelVehicleModules script manages the instantiation 
	of selected modules (ammo, armor, engine, special and weapon)
*/

public class VoxelVehicleModules : MonoBehaviour 
{
	public VoxelModuleManager vmm; 								//reference to VoxelModuleManager class

	[Header ("Modules")]
	public GameObject ammoModule;								//ammo module parent transform
	public GameObject armorModule;								//armor module parent transform
	public GameObject engineModule;								//engine module parent transform
	public GameObject specialModule;							//special module parent transform
	public GameObject weaponModule;								//weapon module parent transform
	public int ammoModIndex;									//ammo module prefab index
	public int armorModIndex;									//armor module prefab index
	public int engineModIndex;									//engine module prefab index
	public int specialModIndex;									//special module prefab index
	public int weaponModIndex;									//weapon module prefab index


	void Start () 
	{
		//assigning reference to VoxelModuleManager class
		vmm = FindObjectOfType<VoxelModuleManager>();
		CheckForActiveModules();
		SetUpActiveModules();
	}
	
	//main method for checking active (set) modules
	//in case module has no stored index value it will store the default index value, which is the first item in modules array
	private void CheckForActiveModules()
	{
		// Keys must match VoxelModuleManager's prefix + "_" + type + "Module". When a key is
		// missing, 0 is saved but the field keeps its inspector value.
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_AmmoModule"))
		{
			ammoModIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_AmmoModule");
		}
		else
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_AmmoModule", 0);
		}
		
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_ArmorModule"))
		{
			armorModIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_ArmorModule");
		}
		else
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_ArmorModule", 0);
		}

		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_EngineModule"))
		{
			engineModIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_EngineModule");
		}
		else
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_EngineModule", 0);
		}
		
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_SpecialModule"))
		{
			specialModIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_SpecialModule");
		}
		else
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_SpecialModule", 0);
		}
		
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_WeaponModule"))
		{
			weaponModIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_WeaponModule");
		}
		else
		{
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_WeaponModule", 0);
		}
	}
	
	//main method for instantiating (spawning) all voxel modules based on their prefab index
	private void SetUpActiveModules()
	{
		// Saved indices index the manager's arrays directly, and an index past an array's end
		// throws. Each module is placed at its slot's pose, then parented. Existing children of
		// the slot are not removed here.
		GameObject currentAmmoMod = Instantiate(vmm.ammoModules[ammoModIndex], ammoModule.transform.position, ammoModule.transform.rotation);
		currentAmmoMod.transform.SetParent(ammoModule.transform);
		
		GameObject currentArmorMod = Instantiate(vmm.armorModules[armorModIndex], armorModule.transform.position, armorModule.transform.rotation);
		currentArmorMod.transform.SetParent(armorModule.transform);
		
		GameObject currentEngineMod = Instantiate(vmm.engineModules[engineModIndex], engineModule.transform.position, engineModule.transform.rotation);
		currentEngineMod.transform.SetParent(engineModule.transform);
		
		GameObject currentSpecialMod = Instantiate(vmm.specialModules[specialModIndex], specialModule.transform.position, specialModule.transform.rotation);
		currentSpecialMod.transform.SetParent(specialModule.transform);
		
		GameObject currentWeaponMod = Instantiate(vmm.weaponModules[weaponModIndex], weaponModule.transform.position, weaponModule.transform.rotation);
		currentWeaponMod.transform.SetParent(weaponModule.transform);
	}
	
	void Update () 
	{
		
	}
}
