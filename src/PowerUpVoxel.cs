using UnityEngine;
using System.Collections;

//This scripts handles PowerUps (health, coins, boosts, boom)
public class PowerUpVoxel : MonoBehaviour {
    private Collider myCollider;        //the collider of the powerUp object
    private Transform myTransform;      //the transform of the powerUp object
    public float timeAmount;            //time amount of the powerUp
    private Coin coinTrigger;           //coin reference
    public bool giveHealth;             //if set true, powerup gives health
    public bool giveBoost;              //if set true, powerup gives boost
    public bool explode;                //if set true, powerup will explode with force

    [Header("Explode Varibles")]
    public GameObject explodeParticle;  //the particle game object to activate
    public float radius;                //range of force
    public float power;                 //power of force
    public bool isCoin;                 //is it coin, special scripts are used for coins
    public float rotationSpeed = 60f;   //the spinning of the powerUp
    public float explosionOffset = 3f;  //random offset of explosion (if bomb)

    [Header("Coin Varibles")]
    public int coinValue;               //the amount of coins to give on collection

	// Use this for initialization
	void Start () 
    {
        myCollider = this.gameObject.GetComponent<Collider>();      //get collider of powerup object
        myTransform = this.gameObject.transform;                    //and its transform
	}//end Start

    /// <summary>
    /// Spins every frame from the start; the spin keeps running after pickup until the delayed
    /// destroy.
    /// </summary>
    void Update()
    {
        myTransform.Rotate(0, rotationSpeed * Time.deltaTime, 0);   //spinning powerUp object
    }//end Update

    //collisions are handled here, true trigger
    void OnTriggerEnter(Collider col)
    {
        //if type of powerup is dynamite
        if (col.gameObject.tag == "Chasis" && explode == true)
        {
            // Dynamite fires only on a "Chasis" tag; other pickups test the "PlayerBody" layer
            // instead, so the two paths can be set up on different colliders.
            myCollider.enabled = false;                                                                     //turn off collider of itself
            SoundEffects(MenuHandlerGameplay.Instance.blastSFX);                                           //play sound FX
            explodeParticle.SetActive(true);                                                               //activate particle effect
            ALRORIOSingleton<SimulatorManager>.I.gameObject.SendMessage("BombPowerUp", this.gameObject, SendMessageOptions.DontRequireReceiver);  //send message to SimulatorManager that we hit the bomb

            // Random.Range with int bounds excludes the maximum, so this yields 1, 2 or 3 and
            // every branch below can be hit.
            int offSetChoose = Random.Range(1, 4);                                                          //choose random offset indexes
            Vector3 rndOffset = new Vector3(0, 0, 0);

            if (offSetChoose == 1) 
			{
                rndOffset = base.transform.position;                                                        //its directly on powerup
            }//end if
            else if (offSetChoose == 2) 
			{
                // With explosionOffset 3 and the pickup at x=10, the blast centre sits at x=13 and
                // pushes the car towards negative x.
                rndOffset = new Vector3(base.transform.position.x + explosionOffset, base.transform.position.y, base.transform.position.z);   //its few units right
            }//end else if
            else if (offSetChoose == 3) 
			{
                rndOffset = new Vector3(base.transform.position.x - explosionOffset, base.transform.position.y, base.transform.position.z);   //its few units left
            }//end else if

            // Force lands on the root Rigidbody, since the trigger may be hit by a child collider.
            // An upwards modifier of 3 adds lift, and Impulse applies it all at once.
            col.transform.root.gameObject.GetComponent<Rigidbody>().AddExplosionForce(power, rndOffset, radius, 3.0f, ForceMode.Impulse);     //add explosion forces                                                        
            // Hidden and collider-less at once so nothing can trigger it again during the 0.5 s
            // before Destroy.
            this.gameObject.GetComponent<MeshRenderer>().enabled = false;       //disable mesh 
            this.gameObject.GetComponent<Collider>().enabled = false;           //disable collider
            StartCoroutine(DestroyObjectDelayed());                             //and destroy it delayed
        }//end if
        //if its any other powerup
        else if (col.gameObject.layer == LayerMask.NameToLayer("PlayerBody") && explode == false)
        {
            myCollider.enabled = false;                             //turn off collider of itself                                      
            this.gameObject.GetComponent<MeshRenderer>().enabled = false;   //disable mesh
            this.gameObject.GetComponent<Collider>().enabled = false;       //disable collider

            // These flags are checked one by one, not as alternatives, so one pickup with several
            // flags set sends every matching message and sound.
            if (isCoin)         //if its coin
            {
                ALRORIOSingleton<SimulatorManager>.I.gameObject.SendMessage("CoinCollected", this.gameObject, SendMessageOptions.DontRequireReceiver);    //send message to SimulatorManager that we hit coin
                SoundEffects(MenuHandlerGameplay.Instance.coinsSFX);                   //play coin SFX
            }//end if

            if (giveHealth)     //if its health
            {
                ALRORIOSingleton<SimulatorManager>.I.gameObject.SendMessage("RepairPowerUp", this.gameObject, SendMessageOptions.DontRequireReceiver);   //send message to SimulatorManager for health
                SoundEffects(MenuHandlerGameplay.Instance.coinsSFX);                   //and play coin SFX
            }//end if

            if (giveBoost)      //if its boost
            {
                ALRORIOSingleton<SimulatorManager>.I.gameObject.SendMessage("BoostPowerUp", this.gameObject, SendMessageOptions.DontRequireReceiver);  //send message to SimulatorManager
                SoundEffects(MenuHandlerGameplay.Instance.batterySFX);                //and play battery SFX
            }//end if

            StartCoroutine(DestroyObjectDelayed());     //destroy powerUp object delayed
        }//end else if
    }//end OnTriggerEnter

    /// <summary>
    /// The delay keeps the object, and the explode particle parented under it, alive briefly after
    /// pickup.
    /// </summary>
    IEnumerator DestroyObjectDelayed()
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(this.gameObject);   //destroy parent object
    }//end DestroyObjectDelayed

    /// <summary>
    /// Parented to the pickup's parent, not the pickup, so the sound survives the pickup's own
    /// Destroy.
    /// </summary>
    void SoundEffects(AudioClip sfxClip)
    {
        //playing SFX handler method
        GameObject soundGameObject = new GameObject(sfxClip.name);  //create a new empty game object
        soundGameObject.AddComponent<AudioSource>();                //add AudioSource component
        soundGameObject.transform.parent = base.transform.parent;   //child it to parent
        soundGameObject.transform.localPosition = Vector3.zero;     //reset its transform
        soundGameObject.GetComponent<AudioSource>().spatialBlend = 0.0f;            //disable 3d sound
        soundGameObject.GetComponent<AudioSource>().volume = 0.7f;                  //set volume to 0.7
        soundGameObject.GetComponent<AudioSource>().clip = sfxClip;                 //asign sfxClip
        soundGameObject.GetComponent<AudioSource>().Play();                         //play audio clip
        // Destroy is timed to the clip length, so a null clip fails here, before anything plays.
        Destroy(soundGameObject, sfxClip.length);                                   //destroy audioclip after its clip has ended
    }//end SoundEffects
}//end PowerUpVoxel
