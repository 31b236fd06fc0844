// Stand-in for the weapons package (guns, lasers, missiles and bullets fired by the turrets).
// Only the gun's round count and reload timer are kept; nothing is spawned, moved, drawn or hit.
using UnityEngine;

public class csGun : MonoBehaviour
{
    public Transform Bullet;
    public int BulletAmmo;              // rounds used since the last reload
    public int MaxBulletAmmo = 10;
    public float ReloadDelay;           // time left before the gun is refilled, 0 when not reloading
    public float MaxReloadDelayTime = 2f;
    public Transform[] pooledBullets;
    public bool isPooling;

    // Test side: shots actually fired.
    public int shotsFired;

    // Spends a round unless reloading; the last round starts the reload.
    public void WeaponFire()
    {
        if (ReloadDelay > 0f)
        {
            return;
        }

        BulletAmmo++;
        shotsFired++;

        if (BulletAmmo >= MaxBulletAmmo)
        {
            ReloadDelay = MaxReloadDelayTime;
        }
    }

    // Counts a running reload down and refills the gun when it ends.
    void Update()
    {
        if (ReloadDelay > 0f)
        {
            ReloadDelay -= Time.deltaTime;
            if (ReloadDelay <= 0f)
            {
                ReloadDelay = 0f;
                BulletAmmo = 0;
            }
        }
    }
}

public class csLaserFireController : MonoBehaviour
{
    public bool firing;
    public csLaser_ContinueFiring[] ContinueLaser;
}

public class csLaser_ContinueFiring : MonoBehaviour
{
    public float RigidBodyHitForce;
    public float RigidbodyHitRadious;
    public float MaxLength;
}

public class csLaser_OnceFiring : MonoBehaviour
{
    public float RigidBodyHitForce;
    public float RigidbodyHitRadious;
    public float MaxLength;
}

public class csGuidedMissile : MonoBehaviour
{
    public float RigidBodyHitForce;
    public float RigidBodyHitRadious;
}

public class csGunBullet : MonoBehaviour
{
    public float RigidBodyHitForce;
    public float RigidBodyHitRadious;
}
