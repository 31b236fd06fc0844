using UnityEngine;

//launches the tank's shells from its muzzle
public class TankShellFire : MonoBehaviour {

    public float shellForce;        //launch force, raised by upgrades
    public GameObject shellPrefab;  //shell to fire
    public Transform muzzle;        //where shells leave the gun

    public void FireProjectile()
    {
        GameObject shell = Instantiate(shellPrefab, muzzle.position, muzzle.rotation);     //spawn shell at muzzle
        // Launch speed is shellForce divided by the shell's mass: 40 on mass 2 gives 20 per
        // second.
        shell.GetComponent<Rigidbody>().AddForce(muzzle.forward * shellForce, ForceMode.Impulse);       //and push it out
    }//end FireProjectile

}//end TankShellFire
