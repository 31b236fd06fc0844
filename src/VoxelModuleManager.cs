/*
 * Runs the showroom module editor and, in gameplay scenes, fires the voxel weapon. In scenes past
 * index 1 it looks up a gun and a laser controller on TurretUpper after one second. Update then
 * fires whichever of the two was found alone. In the showroom, ActivateModule picks one of five
 * category arrays by name, restores the saved index and points the module camera. NextActiveModule
 * and PrevActiveModule wrap the index, respawn the module, record it on VoxelVehicleModules and
 * save it under prefix + "_" + type + "Module", the same key VoxelVehicleModules reads at start.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VoxelModuleManager : MonoBehaviour 
{
	[Header ("UI references")]
	public GameObject moduleControls;
	public GameObject moduleButtons;
	public Text moduleTitle;
	public Text moduleNumLabel;
	
	[Header ("Other references")]
	public GameObject moduleCamera;
	public GameObject showroomModuleCamera;
	public VoxelVehicleModules voxelVehicleMods;
	
	public csGun weaponModuleController;
	public csLaserFireController laserModuleController;
	
	[Header ("Module arrays")]
	public GameObject[] ammoModules;
	public GameObject[] armorModules;
	public GameObject[] engineModules;
	public GameObject[] specialModules;
	public GameObject[] weaponModules;
	
	[Header ("Debug values")]
	public int currentModuleIndex;
	public string activeModuleName;
	public GameObject currentSpawnedModule;
	public Transform currentModuleTransform;
	public GameObject[] activeModules;

	void Start () 
	{
		// Build index 0 hides the module camera. Index 1 leaves it alone and starts no weapon
		// lookup.
		if(SceneManager.GetActiveScene().buildIndex == 0)
		{
			moduleCamera.SetActive(false);
		}
		
		if(SceneManager.GetActiveScene().buildIndex > 1)
		{
			StartCoroutine(AssignVoxelWeaponDelayed());
		}
	}
	
	private IEnumerator AssignVoxelWeaponDelayed()
	{
		yield return new WaitForSeconds(1f);
		
		weaponModuleController = GameObject.FindGameObjectWithTag("TurretUpper").GetComponent<csGun>();
		laserModuleController = GameObject.FindGameObjectWithTag("TurretUpper").GetComponent<csLaserFireController>();
	}

	void Update () 
	{
		if(CrossPlatformInputManager.GetAxisRaw("FireVoxelWeapon") == 1f)
		{
			// Fires each frame the axis reads exactly 1, and only when no laser controller was
			// found.
			if(weaponModuleController != null && laserModuleController == null)
			{
				weaponModuleController.WeaponFire();
			}
		}
		
		// Laser firing follows the axis every frame. This applies only when TurretUpper had no
		// csGun.
		if(laserModuleController != null && weaponModuleController == null)
		{
			if(CrossPlatformInputManager.GetAxisRaw("FireVoxelWeapon") == 1f)
			{
				laserModuleController.firing = true;
			}
			else if(CrossPlatformInputManager.GetAxisRaw("FireVoxelWeapon") != 1f)
			{
				laserModuleController.firing = false;
			}
		}
	}
	
	public void ActivateModule(string moduleType)
	{
		if(voxelVehicleMods == null)
		{
			// Taken lazily from the showroom's current car the first time a module is opened.
			voxelVehicleMods = Showroom.Instance.currentCar.GetComponent<VoxelVehicleModules>();
		}
		
		moduleControls.SetActive(true);
		moduleButtons.SetActive(false);
		moduleTitle.text = moduleType;
		
		Showroom.Instance.RemoveShowroomRotation();
		
		moduleCamera.SetActive(true);
		showroomModuleCamera.SetActive(false);
		
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_" + moduleType + "Module"))
		{
			// Without a saved key the first module is shown. A saved index must lie inside the
			// chosen array.
			currentModuleIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_" + moduleType + "Module");
		}
		else
		{
			currentModuleIndex = 0;
		}

		// moduleType must match one of these five names. Any other name keeps the previous
		// activeModules, which is null before the first match.
		if(moduleType == "Ammo")
		{
			activeModules = ammoModules;
		}
		else if(moduleType == "Armor")
		{
			activeModules = armorModules;
		}
		else if(moduleType == "Engine")
		{
			activeModules = engineModules;
		}
		else if(moduleType == "Special")
		{
			activeModules = specialModules;
		}
		else if(moduleType == "Weapon")
		{
			activeModules = weaponModules;
		}
		
		moduleNumLabel.text = activeModules[currentModuleIndex].name;

		// For example, "Ammo" needs objects tagged AmmoCamTarget and AmmoModule.
		string camTag = moduleType + "CamTarget";
		string activeModuleTag = moduleType + "Module";
		
		Transform camTransform = GameObject.FindGameObjectWithTag(camTag).transform;
		Transform activeModuleTransform = GameObject.FindGameObjectWithTag(activeModuleTag).transform;
		
		moduleCamera.GetComponent<SmootherFollow>().target = camTransform;
		currentModuleTransform = activeModuleTransform;
		
		activeModuleName = moduleType;
	}
	
	public void DeactivateModule()
	{
		moduleControls.SetActive(false);
		moduleButtons.SetActive(true);
		
		Showroom.Instance.AddShowroomRotation();
		
		moduleCamera.SetActive(false);
		showroomModuleCamera.SetActive(true);
		
		// Only the index is reset. activeModules and activeModuleName keep the last category.
		currentModuleIndex = 0;
	}
	
	public void NextActiveModule()
	{
		currentModuleIndex++;
		
		// With three modules, index 2 goes to 0 here. In PrevActiveModule, 0 goes to 2.
		if(currentModuleIndex > activeModules.Length - 1)
		{
			currentModuleIndex = 0;
		}
		
		// activeModuleName, set by ActivateModule, picks which field on voxelVehicleMods records
		// the new index.
		if(activeModuleName == "Ammo")
		{
			activeModules = ammoModules;
			voxelVehicleMods.ammoModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Armor")
		{
			activeModules = armorModules;
			voxelVehicleMods.armorModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Engine")
		{
			activeModules = engineModules;
			voxelVehicleMods.engineModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Special")
		{
			activeModules = specialModules;
			voxelVehicleMods.specialModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Weapon")
		{
			activeModules = weaponModules;
			voxelVehicleMods.weaponModIndex = currentModuleIndex;
		}
		
		SpawnModuleByIndex(currentModuleIndex);
		currentSpawnedModule.transform.SetParent(currentModuleTransform);
		
		// Saving right away means ActivateModule and VoxelVehicleModules pick up this choice next
		// time.
		PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_" + activeModuleName + "Module", currentModuleIndex);
		Debug.Log("Setting " + VehicleList.Instance.getPrefsPrefix() + "_" + activeModuleName + "Module, index value: " + currentModuleIndex);

		moduleNumLabel.text = currentSpawnedModule.name;
	}
	
	public void PrevActiveModule()
	{
		currentModuleIndex--;
		
		if(currentModuleIndex < 0)
		{
			currentModuleIndex = activeModules.Length - 1;
		}
		
		if(activeModuleName == "Ammo")
		{
			activeModules = ammoModules;
			voxelVehicleMods.ammoModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Armor")
		{
			activeModules = armorModules;
			voxelVehicleMods.armorModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Engine")
		{
			activeModules = engineModules;
			voxelVehicleMods.engineModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Special")
		{
			activeModules = specialModules;
			voxelVehicleMods.specialModIndex = currentModuleIndex;
		}
		else if(activeModuleName == "Weapon")
		{
			activeModules = weaponModules;
			voxelVehicleMods.weaponModIndex = currentModuleIndex;
		}
		
		SpawnModuleByIndex(currentModuleIndex);
		currentSpawnedModule.transform.SetParent(currentModuleTransform);
		
		PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "_" + activeModuleName + "Module", currentModuleIndex);
		Debug.Log("Setting " + VehicleList.Instance.getPrefsPrefix() + "_" + activeModuleName + "Module, index value: " + currentModuleIndex);
		
		moduleNumLabel.text = currentSpawnedModule.name;
	}
	
	private void SpawnModuleByIndex(int modIndex)
	{
		// Clears the previous module first. Destroy only takes effect at the end of the frame, so
		// old and new objects exist together until then.
		foreach(Transform child in currentModuleTransform)
		{
			Destroy(child.gameObject); 
		}
		
		currentSpawnedModule = Instantiate(activeModules[modIndex], currentModuleTransform.position, currentModuleTransform.rotation);
		// Removes Unity's clone suffix so the label shows the prefab's name.
		currentSpawnedModule.name = currentSpawnedModule.name.Replace("(Clone)", string.Empty);
		currentSpawnedModule.transform.SetParent(currentModuleTransform);
	}
	
	/// <summary>
	/// Requires weaponModuleController, which is only set by the delayed lookup in scenes past
	/// index 1.
	/// </summary>
	public void FireWeaponModule()
	{
		weaponModuleController.WeaponFire();
	}
}
