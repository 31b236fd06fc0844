/*
 * Turns a turret and its gun toward a target and fires either a projectile gun or a laser on a
 * fire-then-cool cycle. Start works out whether the turret belongs to the player from its root
 * tag. In gameplay scenes it finds the AI weapon component and schedules a target search every
 * half second: the nearest live AI for the player, or the player within range for AI. Update aims
 * while a target exists. Shooting is allowed only when the vehicle is active, the game is running
 * and the isSpecial pref is "No". EndFiring closes each shot and starts cooling. With no target,
 * the turret and gun ease back to their start pose.
 */
using UnityEngine;
using System.Collections;


public class Turret_CS : MonoBehaviour {

    public float turretDegreesPerSecond = 45.0f;
    public float gunDegreesPerSecond = 45.0f;
    public float maxGunAngle = 45.0f;

    public Transform target;
    public Transform gun;

    private Quaternion qTurret;
    private Quaternion qGun;
    /// <summary>
    /// The gun's local rotation at Start; the elevation limit in Update is measured from this pose.
    /// </summary>
    private Quaternion qGunStart;
    private Quaternion qGunCache;
    private Quaternion qTurretCache;

    private Transform trans;

    private ArenaEndlessManager aem;

    private VoxelArenaManager vam;

    private VoxelDamageManager vdm;

    public bool isLaser;

    public float timerLimit = 1.0f;
    public float laserShotDuration = 1.5f;
    /// <summary>
    /// Shared by the cooldown in both Update branches; EndFiring sets it to zero when a shot ends.
    /// </summary>
    public float timer = 0.0f;
    public bool isCooling = false;
    bool isFiring;
    public bool finishedCooling = false;

    private PlayerHandler ph;

    private GameObject crossHair;

    /// <summary>
    /// Holds a squared distance, so it is compared with maxTargetingDistance squared, for example
    /// 40 squared, which is 1600.
    /// </summary>
    public float currentTargetDistance = 0.0f;
    public float maxTargetingDistance = 40.0f;

    public bool isPlayer = true;

    private GameObject playerObject;

    private csGun aiGun;

    private csLaserFireController aiLaser;

    public bool canSeek = true;

    RaycastHit hit;
    string hitTag;

    string isItSpecial;

    // Use this for initialization
    void Start()
    {

        timer = 0.0f;
        isCooling = false;

        trans = transform;
        qGunStart = gun.localRotation;
        vdm = trans.root.GetComponent<VoxelDamageManager>();
        ph = trans.root.GetComponent<PlayerHandler>();

        Transform playerTransformInfo = trans.root;

        // The tag of the root object decides ownership, which picks the target search and whether
        // losing the vehicle clears the target.
        if (playerTransformInfo.tag == "Player")
        {

            isPlayer = true;

        }

        else
        {

            isPlayer = false;

        }

        isItSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");

        // Weapon lookup and target searching happen only in scenes with build index above 1; in
        // other scenes the target is never set by this script.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex > 1)
        {

            vam = ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>();

            playerObject = ALRORIOSingleton<GameManager>.I.playerObject;
            Transform turretInfo = transform.FindChild("Turret");

            foreach (Transform o in turretInfo)
            {

                if (o.tag == "TurretUpper" && !isLaser)
                {

                    aiGun = o.gameObject.GetComponent<csGun>();

                }

                if (o.tag == "TurretUpper" && isLaser)
                {

                    aiLaser = o.gameObject.GetComponent<csLaserFireController>();

                }

            }



            if (isPlayer)
            {

                // First search after 1 second, then every 0.5 seconds, calling the method by name.
                InvokeRepeating("FindClosestTarget", 1.0f, 0.5f);

            }

            else
            {

                InvokeRepeating("FindPlayerTarget", 1.0f, 0.5f);

            }

        }

        qGunCache = gun.localRotation;
        qTurretCache = trans.localRotation;

        if (isItSpecial == "No")
        {

            // The rotation speeds are raised only when firing is also enabled, which uses the same
            // pref check.
            turretDegreesPerSecond = 270;
            gunDegreesPerSecond = 270;

        }

    }
    
    // Update is called once per frame
    void Update()
    {

        if (target)
        {
            if (!vdm.isActive || vdm.isDead)
            {
                // Only AI turrets let go of their target when their own vehicle is inactive or
                // dead; a player turret keeps aiming.
                if (!isPlayer)
                {
                    target = null;
                    return;
                }
            }

            Debug.DrawRay(gun.position, gun.forward * maxTargetingDistance);

            // yDiff is the target's height along the turret's up axis; subtracting it projects the
            // target onto the turret's plane so the body only turns left and right.
            float yDiff = Vector3.Dot(trans.up, target.position - trans.position);

            Vector3 targetPosInTurretSpace = target.position - trans.up * yDiff;

            qTurret = Quaternion.LookRotation(targetPosInTurretSpace - trans.position, transform.up);
            trans.rotation = Quaternion.RotateTowards(transform.rotation, qTurret, turretDegreesPerSecond * Time.deltaTime);

            // In the gun's frame the target sits at height yDiff and horizontal distance z. For
            // example, with yDiff 3 and distance 4, the gun elevation is about 36.9 degrees.
            Vector3 targetPosInGunSpace = new Vector3(0.0f, yDiff, (targetPosInTurretSpace - transform.position).magnitude);

            qGun = Quaternion.LookRotation(targetPosInGunSpace);
            // If the needed elevation is more than maxGunAngle from the start pose, the gun holds
            // its current angle instead of following.
            if (Quaternion.Angle(qGunStart, qGun) <= maxGunAngle)
            {
                gun.localRotation = Quaternion.RotateTowards(gun.localRotation, qGun, gunDegreesPerSecond * Time.deltaTime);
            }

            if (vdm.isActive && ALRORIOSingleton<GameManager>.I.inGame)
            {

                if (isItSpecial == "No")
                {

                    // hitTag is only replaced when the ray hits something, so a miss keeps the
                    // previous tag.
                    if (Physics.Raycast(gun.position, gun.forward, out hit, maxTargetingDistance))
                    {

                        hitTag = hit.collider.transform.root.tag;

                    }

                    if (hitTag != "MapFloor")
                    {

                        if (!vdm.isDead && vdm.isActive)
                        {

                            // While not cooling and no shot is pending, this fires once and starts
                            // one EndFiring, which sets isCooling when the shot ends.
                            if (isCooling == false && !isFiring)
                            {

                                if (!isLaser)
                                {

                                    aiGun.WeaponFire();

                                }

                                else
                                {

                                    // The laser is switched off again by EndFiring after
                                    // laserShotDuration.
                                    aiLaser.firing = true;

                                }

                                // The coroutine is started only on an active object; otherwise
                                // isFiring stays false and the shot is tried again next frame.
                                if (gameObject.activeInHierarchy)
                                {
                                    isFiring = true;
                                    StartCoroutine(EndFiring());
                                }

                            }

                            else
                            {

                                // This branch also runs while a shot is pending, but EndFiring
                                // sets timer back to zero when the shot ends.
                                timer += Time.deltaTime;

                                if (timer >= timerLimit)
                                {

                                    timer = 0.0f;
                                    isCooling = false;

                                }

                            }

                        }

                    }

                }

            }

            

        }

        else
        {

            // Without a target, an AI laser is turned off at once instead of waiting for
            // EndFiring.
            if (isLaser && !isPlayer)
            {

                aiLaser.firing = false;

            }

            timer += Time.deltaTime;

            if (timer >= timerLimit)
            {

                timer = 0.0f;
                isCooling = false;

            }

            // The gun and the turret body ease back to their cached rest pose.
            gun.localRotation = Quaternion.RotateTowards(gun.localRotation, qGunCache, gunDegreesPerSecond * Time.deltaTime);
            trans.localRotation = Quaternion.RotateTowards(transform.localRotation, qTurretCache, turretDegreesPerSecond * Time.deltaTime);

        }

    }

    /// <summary>
    /// A laser cycle takes laserShotDuration plus timerLimit, 1.5 plus 1.0 seconds with the
    /// defaults, before the next shot; a projectile cycle takes 0.01 seconds plus timerLimit.
    /// </summary>
    IEnumerator EndFiring()
    {

        if (isLaser)
        {

            yield return new WaitForSeconds(laserShotDuration);

        }

        else
        {

            yield return new WaitForSeconds(0.01f);

        }

        if (isLaser)
        {

            aiLaser.firing = false;

        }

        isCooling = true;
        isFiring = false;
        timer = 0.0f;
    }

    /// <summary>
    /// Returns infinity for an empty array or one made only of infinities.
    /// </summary>
    private float MinValue(float[] values)
    {

        float min = Mathf.Infinity;

        for (int i = 0; i < values.Length; i++)
        {

            min = Mathf.Min(min, values[i]);

        }

        return min;

    }

    private void FindPlayerTarget()
    {

        if (playerObject != null)
        {

            currentTargetDistance = (playerObject.transform.position - transform.position).sqrMagnitude;

            if (currentTargetDistance < maxTargetingDistance * maxTargetingDistance)
            {

                // Aims at the player's CoM child rather than the root position.
                target = playerObject.transform.FindChild("CoM").transform;

            }

            else
            {

                target = null;

            }

        }

        else
        {

            target = null;

        }

    }

    private void FindClosestTarget()
    {

        // A locked turret does not search. It keeps its target while in range; once the target
        // leaves range, seeking is switched back on and the scene's TankLockTarget lock is
        // toggled.
        if (!canSeek)
        {

            if (target != null)
            {

                float distanceFromTarget = (target.position - transform.position).sqrMagnitude;

                if (distanceFromTarget >= maxTargetingDistance * maxTargetingDistance)
                {

                    canSeek = true;
                    TankLockTarget tlock = FindObjectOfType<TankLockTarget>();
                    tlock.LockToggleOnClick();

                }

                else
                {

                    return;

                }

            }

            else
            {

                return;

            }

        }

        if (vam.activeAiTransforms.Length > 0)
        {

            float[] activeAiDistances = new float[vam.activeAiTransforms.Length];

            int aiIndex = 0;

            foreach (Transform ai in vam.activeAiTransforms)
            {

                // A dead AI gets infinity, so it can never be the minimum unless every AI is dead.
                activeAiDistances[aiIndex] = ai.GetComponent<VoxelDamageManager>().isDead ? Mathf.Infinity : (ai.position - transform.position).sqrMagnitude;
                aiIndex++;

            }

            float minDistance = MinValue(activeAiDistances);
            currentTargetDistance = minDistance;

            int closestIndex = 0;

            int distanceIndex = 0;

            foreach (float dist in activeAiDistances)
            {

                // Dead AIs count as infinitely far. On a distance tie the last live match wins.
                if (dist == minDistance)
                {

                    // If every AI is dead, no entry passes this check; closestIndex stays 0, the
                    // distance stays infinite and the target is cleared below.
                    if (vam.activeAiTransforms[distanceIndex].GetComponent<VoxelDamageManager>().isDead == false)
                    {

                        closestIndex = distanceIndex;
                        currentTargetDistance = dist;

                    }

                }

                distanceIndex++;

            }

            if (currentTargetDistance < maxTargetingDistance * maxTargetingDistance)
            {

                target = vam.activeAiTransforms[closestIndex].FindChild("COM").transform;

            }

            else
            {

                target = null;

            }

        }

        else
        {

            target = null;

        }

    }

    public void SetCanSeek(bool status)
    {

        // Assigns only on a change, which leaves the value the same as a plain assignment would.
        if (canSeek != status)
        {

            canSeek = status;

        }

    }

}
