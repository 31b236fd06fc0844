/*
 * Fires the player's turret from the FireVoxelWeapon axis and tracks ammo and reload state. Start
 * records the scene build index and, after 0.05 s, finds the turret and either a laser controller
 * or a gun by tag. In scenes past index 1 it then applies the saved upgrade percentages. Update
 * runs one of two paths in those scenes only. The gun path mirrors the gun's reload delay and ammo
 * count, and the laser path spends ammo in timed steps and refills it on its own timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class VehicleWeaponModule : MonoBehaviour
{
	[Header ("States")] 
	public bool isReloading = false;
	public float reloadTime;
	public float maxReloadTime;
	public bool reloadingShown = false;
	
	[Header ("Ammo")] 
	public int currentAmmo;
	public int maxAmmo;
	/// <summary>
	/// Taken from currentAmmo once per laserDrainTime while fire is held. With 1 and 0.5 s, holding
	/// fire spends 2 ammo a second.
	/// </summary>
	public int laserAmmoStep = 1;
	public bool isLaserFiring = false;
	public bool isLaserDrain = false;
	public float laserDrainTime = 0.5f;
	public float laserReloadTime = 5f;
	
	[Header ("Type")] 
	public bool isLaser;

	[Header ("References")] 
	public Turret_CS turret;
	public csGun gun;
	public csLaserFireController laser;

	private Slider reloadSlider;
	private int sceneIndex;

	[Header ("Pooling")] 
	public bool isPooling = false;
	public int maxPooledBullets = 20;
	public Transform[] pooledBullets;	

	[Header ("Active Values")]
	public float currentAimUpgradeValue;
	public float currentDamageUpgradeValue;
	public float currentAmmoUpgradeValue;
	public float currentRangeUpgradeValue;

	private float fireInput;


	void Start ()
	{
		sceneIndex = SceneManager.GetActiveScene().buildIndex;

		StartCoroutine(AssignReferencesDelayed());
	}


	void Update ()
	{
		if(isPooling && pooledBullets.Length > 0)
		{
			// Each inactive pooled bullet is put back at the pose of the gun's bullet template and
			// under the turret, ready for reuse.
			foreach(Transform bullet in pooledBullets)
			{
				if(!bullet.gameObject.activeInHierarchy)
				{
					bullet.position = gun.Bullet.transform.position;
					bullet.rotation = gun.Bullet.transform.rotation;
					bullet.parent = turret.transform;
				}
			}
		}
		
		fireInput = CrossPlatformInputManager.GetAxisRaw("FireVoxelWeapon");

		if(gun != null)
		{
			if(sceneIndex > 1 && !isLaser)
			{
				reloadTime = gun.ReloadDelay;
			
				if(reloadTime <= 0f)
				{
					if(fireInput == 1f)
					{
						gun.WeaponFire();
					}

					// Derived from the gun's own count. For example, maxAmmo 20 with BulletAmmo 5
					// shows 15.
					currentAmmo = maxAmmo - gun.BulletAmmo;
					
					reloadTime = 0f;
					isReloading = false;
					
					if(reloadingShown)
					{
						reloadingShown = false;
					}
				}
			
				// While the gun reports a positive reload delay, ammo reads 0 and isReloading
				// stays true.
				if(reloadTime > 0f)
				{
					isReloading = true;
					currentAmmo = 0;
					
					if(!reloadingShown)
					{
						reloadingShown = true;
					}
				}
			}
		}

		if(laser != null)
		{
			if(sceneIndex > 1 && isLaser)
			{
			
				if(currentAmmo > 0)
				{
					
					if(reloadingShown)
					{
					    if(reloadSlider != null)
					    {
					        reloadSlider.gameObject.SetActive(false);
					    }
					reloadingShown = false;
					}
					
					// isLaserDrain gates both branches. Until ResetDrain clears it, neither branch
					// runs, so laser.firing keeps its last value.
					if(fireInput == 1f && !isLaserDrain)
					{
						laser.firing = true;
						isLaserFiring = laser.firing;
						currentAmmo -= laserAmmoStep;
						isLaserDrain = true;
					
						StartCoroutine(ResetDrain());
					
						isReloading = false;
					}
					else if(fireInput != 1f && !isLaserDrain)
					{
						laser.firing = false;
						isLaserFiring = laser.firing;
					}
				}
				else if(currentAmmo <= 0)
				{
					laser.firing = false;
					isLaserFiring = false;
					isReloading = true;
					// Frame time builds up while the laser is empty. Once it reaches
					// laserReloadTime (5 s by default), ammo refills to maxAmmo and the timer
					// restarts.
					reloadTime += Time.deltaTime;
				
					if(reloadTime >= laserReloadTime)
					{
						currentAmmo = maxAmmo;
						reloadTime = 0f;
					}
				
					if(!reloadingShown)
					{
						reloadingShown = true;
					}	
				}
			}
		}
	}
	
	
	private IEnumerator ResetDrain()
	{
		yield return new WaitForSeconds(laserDrainTime);
	
		isLaserDrain = false;
	}


	private IEnumerator AssignReferencesDelayed()
	{
		yield return new WaitForSeconds(0.05f);

		// Needs objects tagged Turret and TurretUpper to exist when the 0.05 s wait ends. The
		// Turret's isLaser flag picks which controller is looked up.
		turret = GameObject.FindGameObjectWithTag("Turret").GetComponent<Turret_CS>();
		isLaser = turret.isLaser;

		if(isLaser)
		{
			laser = GameObject.FindGameObjectWithTag("TurretUpper").GetComponent<csLaserFireController>(); 
		}
		else
		{
			gun = GameObject.FindGameObjectWithTag("TurretUpper").GetComponent<csGun>();
			maxReloadTime = gun.MaxReloadDelayTime;
		
			if(sceneIndex > 1 && reloadSlider != null)
			{
				reloadSlider.maxValue = maxReloadTime;
			}
		}

		if(SceneManager.GetActiveScene().buildIndex > 1)
		{
			ApplyUpgradeValues();
		}
	}
	
	
	/// <summary>
	/// Reads this car's upgrade levels. Without a CarIndex key car 0 is used, and a missing upgrade
	/// key means no upgrade: 100 percent damage and ammo, the turret's own aim speed and range.
	/// </summary>
	void ApplyUpgradeValues()
	{
		// Keys are the prefs prefix plus a name and the car index. For car 2 this is prefix +
		// "DamageValue_2".
		int currentCarIndex = 0;
		currentAimUpgradeValue = 0f;
		currentDamageUpgradeValue = 0f;
		currentAmmoUpgradeValue = 0f;
		currentRangeUpgradeValue = 0f;
	
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "CarIndex"))
		{
			currentCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");
		}

		currentAimUpgradeValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "AimSpeedValue_" + currentCarIndex.ToString(), turret.turretDegreesPerSecond);
		currentDamageUpgradeValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "DamageValue_" + currentCarIndex.ToString(), 100f);
		currentAmmoUpgradeValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "AmmoValue_" + currentCarIndex.ToString(), 100f);
		currentRangeUpgradeValue = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "RangeValue_" + currentCarIndex.ToString(), turret.maxTargetingDistance);
	
		SetUpgradeValues();
	}

	
	void PoolAllBullets()
	{	
		// The fresh array's slots are all null, so the loop only counts to maxPooledBullets while
		// index fills each slot. Copies are kinematic until used, and the finished array is shared
		// with the gun.
		pooledBullets = new Transform[maxPooledBullets];
		
		Transform bulletRef = gun.Bullet;
		int index = 0;
		
		foreach(Transform bullet in pooledBullets)
		{
			Transform instantiatedBullet = Instantiate(bulletRef, bulletRef.position, bulletRef.rotation);
			pooledBullets[index] = instantiatedBullet;
			pooledBullets[index].parent = turret.transform;
			pooledBullets[index].GetComponent<Rigidbody>().isKinematic = true; 
			
			index++;
		}
		
		gun.pooledBullets = pooledBullets;
	}


	void SetUpgradeValues()
	{
		turret.turretDegreesPerSecond = currentAimUpgradeValue; 
		turret.maxTargetingDistance = currentRangeUpgradeValue; 
		
		if(!isLaser)
		{
			GameObject currentBullet = gun.Bullet.gameObject;
		
			// Upgrades are percentages that scale values in place on the object gun.Bullet refers
			// to. Damage 150 multiplies hit force and radius by 1.5. Ammo 125 with MaxBulletAmmo
			// 10 gives CeilToInt(12.5) = 13.
			if(currentBullet.name == "Rocket" || currentBullet.name == "MiniRocket" || currentBullet.name == "TankShell")
			{
				currentBullet.GetComponent<csGuidedMissile>().RigidBodyHitForce *= currentDamageUpgradeValue/100;
				currentBullet.GetComponent<csGuidedMissile>().RigidBodyHitRadious *= currentDamageUpgradeValue/100;
			
				gun.MaxBulletAmmo = Mathf.CeilToInt(gun.MaxBulletAmmo * (currentAmmoUpgradeValue/100));
				currentAmmo = gun.BulletAmmo;
				maxAmmo = gun.MaxBulletAmmo;
				
				if(isPooling)
				{
					gun.isPooling = true;
					PoolAllBullets();
				}
			}
		
			if(currentBullet.name == "Bullet" || currentBullet.name == "Pellet")
			{
				currentBullet.GetComponent<csGunBullet>().RigidBodyHitForce *= currentDamageUpgradeValue/100;
				currentBullet.GetComponent<csGunBullet>().RigidBodyHitRadious *= currentDamageUpgradeValue/100;
			
				gun.MaxBulletAmmo = Mathf.CeilToInt(gun.MaxBulletAmmo * (currentAmmoUpgradeValue/100));
				currentAmmo = gun.BulletAmmo;
				maxAmmo = gun.MaxBulletAmmo;
				
				if(isPooling)
				{
					gun.isPooling = true;
					PoolAllBullets();
				}
			}
		
			if(currentBullet.name == "Laser-OnceFiring")
			{
				currentBullet.GetComponent<csLaser_OnceFiring>().RigidBodyHitForce *= currentDamageUpgradeValue/100;
				currentBullet.GetComponent<csLaser_OnceFiring>().RigidbodyHitRadious *= currentDamageUpgradeValue/100;
			
				currentBullet.GetComponent<csLaser_OnceFiring>().MaxLength = currentRangeUpgradeValue;
			
				// Here the ammo value is used as a count, not a percentage. The default 100 gives
				// 100 shots.
				currentAmmo = (int)currentAmmoUpgradeValue;
				maxAmmo = currentAmmo;
			}
		}
		else
		{
			// Every continuous laser gets the same scaling and range, and ammo is set from the
			// ammo value each time through the loop.
			foreach(csLaser_ContinueFiring bullet in laser.ContinueLaser)
			{
				bullet.RigidBodyHitForce *= currentDamageUpgradeValue/100;
				bullet.RigidbodyHitRadious *= currentDamageUpgradeValue/100;
			
				bullet.MaxLength = currentRangeUpgradeValue;
			
				currentAmmo = (int)currentAmmoUpgradeValue;
				maxAmmo = currentAmmo;
			}
		}
	}

}
