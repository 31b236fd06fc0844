using UnityEngine;
using System.Collections;
using PicaVoxel;
using System;

//This class handles Voxel Damage model
public class VoxelDamageManager : MonoBehaviour {

    [Header("References")]
    public PicaVoxel.Exploder exploder;     //exploder reference, every vehicle needs one
    public PicaVoxel.Volume voxelVolume;    //exploding voxel object reference

    public GameObject hpCanvas;             //hpcanvas below vehicle

    public int poolCarIndex;                //indexes used in pooling voxel cars

    [Header("Player or AI?")]
    public bool isPlayer;   //for game mechanics

    [Header("Damage Variables")]
    public int totalHP = 1000;//total hp of the vehicle, for 3d model, 1000 is optimal
    /// <summary>
    /// totalHP is compared with destroyedChunks, so it counts voxel chunks, not a separate HP pool.
    /// </summary>
    public int activeChunks;  //how many chunks are there
    public int destroyedChunks; //how many chunks are destroyed
    public int smokeDamageAmount = 500; //smoke damage threshold
    public bool isDead;     //violatile indicator
    public bool isActive = true;     //violatile indicator

    [Header("Particle Effects")]
    public GameObject smokeParticle;    //the smoke particle object
    public GameObject fireParticle;     //the fire particle object
    public GameObject explosionParticle;    //the explosion particle object

    bool isCollided;                        //indicator
    public bool isSuperBounceOn;            //if super bounce mode, this will exert bounces on hit vehicles
    
    [Header("Super Bounce")]
    public float rigidHitForce = 500000f;   //rigid body hit explosion force
    public float rigitHitRadius = 3f;       //rigid body hit explosion radius

	// Use this for initialization
	void Start () 
    {
        exploder = transform.FindChild("Exploder").GetComponent<PicaVoxel.Exploder>();          //get exploder reference
        if (voxelVolume != null)                                                                //only if there is a voxel volume
        {
            // The opening explosion shatters the volume and the rebuild follows, before any real
            // collision.
            StartCoroutine(DummyFirstExplosion());                                              //this makes random explosion when game starts
        }//end if

        ApplyUpgradeValues();                                                                   //apply upgrades
        smokeParticle.SetActive(false);                                                         //deactivate unnecessary particles
        fireParticle.SetActive(false);
        explosionParticle.SetActive(false);
        
        int superBounceMode = 0;
        if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "_superBounceMode"))
        {
            superBounceMode = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_superBounceMode");
        }//end if
        else
        {
            superBounceMode = 0;
        }//end else

        if (superBounceMode == 1)
        {
            isSuperBounceOn = true;
        }//end if
    }//end Start

    /// <summary>
    /// Only the player gets bonus HP, read per car from "ResistValue_" plus CarIndex and rounded
    /// up. Example: 1000 + 12.3 gives 1013.
    /// </summary>
    void ApplyUpgradeValues()
    {
        if (isPlayer)                   //for player player, others have no need for this upgrade
        {
            int carIndex = 0;
            float bonusHP = 0;

            if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "CarIndex"))
            {
                carIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");      //get car index
            }//end if

            if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "ResistValue_" + carIndex))
            {
                bonusHP = PlayerPrefs.GetFloat(VehicleList.Instance.getPrefsPrefix() + "ResistValue_" + carIndex);//get car bonus hp
            }//end if

            Debug.Log("Setting maxHP: " + this.totalHP + ", + " + Mathf.CeilToInt(bonusHP));                 //for debugging

            totalHP += Mathf.CeilToInt(bonusHP);                                                         //update hp
        }//end if
    }//end ApplyUpgradeValues

    void OnCollisionEnter(Collision col)
    {
        // Contacts within 0.0625 s of the last one are ignored, so one impact is not counted many
        // times.
        if (isCollided == true) { return; } //if its already collided, just return

        isCollided = true;  //set its collided

        if (col.transform.root.GetComponent<Rigidbody>() != null && isSuperBounceOn) //if car collides with an object with rigidbody and its super bounce mode
        {
            // Returns before the exploder runs, so an AI in super bounce mode takes no voxel
            // damage from hitting the player; collision opens again after the usual delay.
            if (isPlayer == false && col.transform.root.tag == "Player")    //AI hitting the player gets no bounce
            {
                StartCoroutine(ReEnableCollision());
                return;
            }//end if

            Vector3 hitPos = col.contacts[0].point;             //get contact point

            float rnd = UnityEngine.Random.Range(-0.2f, 0f);    //randomly offset it slightly

            hitPos += new Vector3(0, rnd, 0);                   //this looks better I guess?

            // Only half of rigidHitForce is used, with no upwards modifier.
            col.transform.root.GetComponent<Rigidbody>().AddExplosionForce(this.rigidHitForce / 2, hitPos, rigitHitRadius, 0.0f);  //add explosion force
        }//end if

        // Needs an EVP.VehicleController on the player or an SAICSmartAICar on AI, or this throws.
        Transform centerOfMass = null;      //center of mass reference

        if (isPlayer)                       //are we player or AI?
        {
            centerOfMass = gameObject.GetComponent<EVP.VehicleController>().centerOfMass;   //player
        }//end if
        else
        {
            centerOfMass = gameObject.GetComponent<SAICSmartAICar>().COM;               
        }//end else

        exploder.transform.position = col.contacts[0].point;     //move exploder to contact point
        // The exploder moves 0.25 up from the contact point, then explodes with an upwards push of
        // 3.
        exploder.transform.position += new Vector3(0, 0.25f, 0);
        exploder.Explode(new Vector3(0, 3f, 0)); //give it some explosion forces

        StartCoroutine(ReEnableCollision());    //then just re-enable collision if its being held up
    }//end OnCollisionEnter

    IEnumerator ReEnableCollision()
    {
        yield return new WaitForSeconds(0.0625f);   //simple yield to re-enable collision
        isCollided = false;                         //collided is false
    }//end ReEnableCollision

    IEnumerator DummyFirstExplosion()
    {
        if (isPlayer)
        {
            yield return new WaitForSeconds(0.1f);      //yield some
        }//end if
        else
        {
            // AIs wait 0.5 s and the player 0.1 s before the opening explosion.
            yield return new WaitForSeconds(0.5f);      //others more, so they dont collide with other AIs
        }//end else

        exploder.Explode(new Vector3(0, 0, 0));     //explode it

        yield return new WaitForSeconds(0.5f);      //wait a little bit again
        voxelVolume.Rebuild();                      //rebuild volume
    }//end DummyFirstExplosion

    public void AIisDead()                  //called when AI is dead
    {
        isDead = true;                      //set its state

        explosionParticle.SetActive(true);  //explosion particles
        fireParticle.SetActive(true);
        SoundEffects(MenuHandlerGameplay.Instance.blastSFX);    //play destroy FX

        AddTimeForCrash();                  //add time for the crushed opponent

        StartCoroutine(DisableAI());        //dont destroy them, just recycle them
    }//end AIisDead

    void AddTimeForCrash()      //called when AI is dead
    {
        // Only "No" grants time, so a missing key gives no bonus; a run with no time limit gets none.
        string isItSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");    //no time bonus for special cars
        if (isItSpecial == "No" && ALRORIOSingleton<TimeManager>.I.timeToComplete > 0)        //if its not special and the clock counts down
        {
            StartCoroutine(AddTimeForCrashDelayed());   //yield it a bit to add time
        }//end if
    }//end AddTimeForCrash

    IEnumerator AddTimeForCrashDelayed()
    {
        yield return new WaitForSeconds(1.25f);     //yield it a bit
        ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>().ShowGreen("Time Added!");   //show time added message
        // The int range excludes 15, so 1 to 14 is added.
        ALRORIOSingleton<TimeManager>.I.AddTimeByAIDeath(UnityEngine.Random.Range(1, 15));        //add random time
    }//end AddTimeForCrashDelayed

    public void ShowSmoke()
    {                           //for voxelarenamanager script
        smokeParticle.SetActive(true);  //just activates hidden particles
    }//end ShowSmoke

    /// <summary>
    /// Sequence: 1.5 s, then explosion hidden; 10 s more, then kinematic; 5 s more, then AI off and
    /// recycled. About 16.5 s in all, while the car still counts toward maxOpponents.
    /// </summary>
    IEnumerator DisableAI()//disables dead AIs and recycles them
    {
        ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>().ShowRed("Opponent crushed!");                        //give a red message for destroeyd opponent
        ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>().UpdateOppCounter(1);                                 //and update opponent count
        gameObject.GetComponent<SAICSmartAICar>().navigator.Stop();     //stop ai's nav mesh
        yield return new WaitForSeconds(1.5f);      //some slack
        explosionParticle.SetActive(false);         //deactivate explosion particle
        yield return new WaitForSeconds(10f);       //wait 10 seconds
        gameObject.GetComponent<Rigidbody>().isKinematic = true;    //make it kinematic
        yield return new WaitForSeconds(5f);                        //yield some seconds
        gameObject.GetComponent<SAICSmartAICar>().enabled = false;  //disable AI car
		ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>().RecycleOpponent(poolCarIndex);   //and recycle it
    }//end DisableAI

    void SoundEffects(AudioClip sfxClip)
    {
        //play SFX method
        GameObject soundGameObject = new GameObject(sfxClip.name);  //create new empty game object
        soundGameObject.AddComponent<AudioSource>();                //add AudioSource as component

        soundGameObject.transform.localPosition = Vector3.zero;     //reset its position

        soundGameObject.GetComponent<AudioSource>().spatialBlend = 0.0f;    //no 3d sound
        soundGameObject.GetComponent<AudioSource>().volume = 1.0f;          //volume is 1f
        soundGameObject.GetComponent<AudioSource>().clip = sfxClip;         //and clip the sound
		soundGameObject.GetComponent<AudioSource>().Play();                 //Play it!
        Destroy(soundGameObject, sfxClip.length);                           //destroy it after its over
    }//end SoundEffects

    /// <summary>
    /// g's parent tag decides who takes the damage. An AI hit on the player counts on both the AI
    /// and the player. A player hit on "OtherPlayerCar" counts on both cars.
    /// </summary>
    public void UpdateChunks(int amount, GameObject g)
    {
        //if its AI hit the player
        if (g.transform.parent.gameObject.tag == "Player" && isPlayer == false)         
        {
            ALRORIOSingleton<SimulatorManager>.I.SendMessage("UpdatePlayerHealthByAiHit", amount, SendMessageOptions.DontRequireReceiver);   //send msg for player vdm update
            destroyedChunks += amount;
        }//end if
        else if (g.transform.parent.gameObject.tag == "OtherPlayerCar" && isPlayer)     //if its for other player vehicle hit
        {
            VoxelDamageManager v = g.transform.parent.gameObject.GetComponent<VoxelDamageManager>();
            v.destroyedChunks += amount;
            destroyedChunks += amount;
        }//end if
        else            //whatever hits whatever
        {
            destroyedChunks += amount;   //update self hp
        }//end else
        
        // Any non-player chunk loss adds score, whatever caused it.
        if (!isPlayer)                  //if its not player
        {
            ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>().UpdateScore(amount); //increment player score
        }//end if

        // GameOverPlayerDied's isDead check lets repeated hits past totalHP end the game once.
        if (destroyedChunks >= totalHP && isPlayer) //if player is destroyed
        {
            GameOverPlayerDied();                       //end game
        }//end if

        // Smoke starts above half of totalHP, so smokeDamageAmount is not used here.
        if (destroyedChunks > totalHP / 2)      //if destroyed more than half
        {
            smokeParticle.SetActive(true);      //show smoke particles
        }//end if
    }//end UpdateChunks

    public void GameOverPlayerDied()
    {
        if (isDead == true){            //if its already dead
            return;                     //return
        }//end if
        StartCoroutine(GameOverByPlayerDeath());
    }

    IEnumerator GameOverByPlayerDeath()
    {
        isDead = true;                      //it is
        isActive = false;                   //and its not active
        ALRORIOSingleton<SimulatorManager>.I.GetComponent<VoxelArenaManager>().ShowRedLoop("Player crushed!");      //give a message
        yield return new WaitForSeconds(3f);                        //yield some time
        ALRORIOSingleton<AdManager>.I.DisplayBanner();                  //display banner
        ALRORIOSingleton<GameManager>.I.EndGame("Fail");                //fail the game
    }//end GameOverByPlayerDeath
}//end VoxelDamageManager
