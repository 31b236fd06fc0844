using UnityEngine;
using System.Collections;
using System;
using PicaVoxel;
using UnityEngine.UI;

//This class is used to handle opponent vehicles in 3D voxel endless arena
public class VoxelArenaManager : MonoBehaviour {
    public VoxelDamageManager vdmPlayer;           //the vdm of the player
    public Slider playerSlider;                     //the player HP slider

    [Header("Leaderboards")]
    public string leaderboardID;

    [Header("UI Variables")]
    public Text oppCounterLabel;    //opponent count text label
    public Text dmgCounterLabel;    //damage count text label
    public GameObject redTextLabel; //the red label that gives some indication ("You have been attacked text")
    public GameObject greenTextLabel;   //the green label that gives some indication ("Health is restored text")

    Text redText, greenText;        //usefull references
    public Text scoreLabel;     //scorelabel for all game
	public MiniMap minimap;		//mini map script

    [Header("Transforms")]
    public Transform spawnPositionsParent;  //where all other spawns are
    public Transform inactivePosition;      //the position where inactive opponents will be spawned

    public Transform[] spawnPositions;      //spawn positions
    public Transform[] allAiTransforms;     //all AI opponents
    public Transform[] activeAiTransforms;  //active AIs
    public Transform[] inactiveAiTransforms;    //not active AIs

    [Header("Opponent Debug")]
    public int deadOpponentCount;       //dead opponent count
    public int currentOpponentCount;    //opponent counter
    public int totalDamage;             //total damage in $

    string isItSpecial;
    public bool isItWar;
    public bool isItTank;

    [Header("Wave Config")]
    public int totalWaves = 3;
    public int currentWave = 1;
    public int maxOpponents = 3;
    public int maxPoolSize = 15;
    public float spawnDelay = 10.0f;

    void Start()
    {
        // Any stored value other than "Yes" counts as not special, including the empty default
        // when the key is missing.
        isItSpecial = PlayerPrefs.GetString(VehicleList.Instance.getPrefsPrefix() + "isSpecial");     //see if its special vehicle
        
        if (isItSpecial == "Yes")
        {
            isItTank = true;    //then isItTank is true
        }//end if

        // Holds only the direct children of spawnPositionsParent, in hierarchy order.
        spawnPositions = new Transform[spawnPositionsParent.childCount];    //get spawnPos count
        
        int index = 0;
        foreach (Transform t in spawnPositionsParent)                       //and for each
        {
            spawnPositions[index] = t;                                      //give it to array
            index++;                                                        //increment index
        }//end foreach
		
		// Runs as a coroutine because the player object is read only after a 0.5 s wait.
		StartCoroutine(PreparePlayerValues());							    //start IEnumerator method for players vdm
        currentWave = 1;                                                    //wave is one
        currentOpponentCount = 0;                                           //set current and total opponent to zero
        deadOpponentCount = 0;

        totalDamage = 0;                                                    //also total damage
        UpdateScore(totalDamage);                                           //update its UI label
        UpdateOppCounter(deadOpponentCount);                                //and opponent counter

        redText = redTextLabel.GetComponentInChildren<Text>();              //get red and green labels
        greenText = greenTextLabel.GetComponentInChildren<Text>();          

        // A stored value of 0 or less, or a missing key, keeps the Inspector value.
        int savedMaxOpponents = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_maxOpponentsCar");  //get maxOpponent count
        if (savedMaxOpponents > 0)
        {
            this.maxOpponents = savedMaxOpponents;       //override it
        }//end if

        int savedSpawnDelay = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_spawnDelayCar");  //do the same for spawn delay
        if (savedSpawnDelay > 0)
        {
            this.spawnDelay = savedSpawnDelay;
        }//end if
        PoolAllCars();                                                      //pool all cars

        int warMode = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "WarMode");    //war mode flag

        if (warMode == 1)                                                                       //if we have war mode
        {
            isItWar = true;                                                                     //it is
        }//end if
    }//end Start

    void PoolAllCars()
    {
        // The pool is filled once with maxPoolSize cars; later spawns reuse them instead of
        // instantiating.
        allAiTransforms = new Transform[maxPoolSize];                       //get all ai transforms
        inactiveAiTransforms = new Transform[maxPoolSize];

        int playerCarIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "CarIndex");  //current car index
        // Rivals are drawn from indices below the player's CarIndex + 4. Near the list end the cap
        // becomes the full length. Example: 10 cars and CarIndex 5 give 9, which becomes 10.
        int opponentIndexLimit = playerCarIndex + 4;
        if (opponentIndexLimit >= VehicleList.Instance.opponentCars.Length - 1)
        {
            opponentIndexLimit = VehicleList.Instance.opponentCars.Length;
        }//end if

        for (int i = 0; i < maxPoolSize; i++)               //for all cars
        {
            int rndCar = UnityEngine.Random.Range(0, opponentIndexLimit);  //randomly choose the car
            GameObject opponentCar = Instantiate(VehicleList.Instance.opponentCars[rndCar], inactivePosition.position, inactivePosition.rotation);   //instantiate it at inactive position
            allAiTransforms[i] = opponentCar.transform;
            opponentCar.GetComponent<VoxelDamageManager>().poolCarIndex = i;                                //set its pooling indexes
            opponentCar.GetComponent<VoxelDamageManager>().isActive = false;
            opponentCar.SetActive(false);           //set it disabled

            // Special mode shrinks each rival's exploder radius and sets it to damage only itself.
            if (isItSpecial == "Yes")               //special vehicles needs to be reset
            {
                PicaVoxel.Exploder exploderRef = opponentCar.transform.FindChild("Exploder").GetComponent<PicaVoxel.Exploder>(); //find the exploder script
                exploderRef.ExplosionRadius = 0.6f;                                                                             //set its radius to 0.6
                exploderRef.ExplodeTarget = PicaVoxel.Exploder.ExplodeTargets.SelfOnly;                                         //and only set destroyed AI on-self
            }//end if

            inactiveAiTransforms[i] = opponentCar.transform;    //add it to inactive array
        }//end for

        // Spawning starts 5 s after pooling and then repeats every spawnDelay seconds, so the
        // PlayerPrefs override from Start must already be applied.
        InvokeRepeating("ActivateOpponents", 5f, spawnDelay);                                                                  //start invoking AI spawning
    }//end PoolAllCars

    IEnumerator InstantiateDelayed(int maxOpponentIndex)
    {
        for (int i = 0; i < maxPoolSize; i++)               //for all cars
        {
            yield return new WaitForSeconds(0.1f);          //wait a bit

            int spawnedCarIndex = UnityEngine.Random.Range(0, maxOpponentIndex);    //random it
            GameObject opponentCar = Instantiate(VehicleList.Instance.opponentCars[spawnedCarIndex], inactivePosition.position, inactivePosition.rotation);   //instantiate it at inactive position
            allAiTransforms[i] = opponentCar.transform;     
            opponentCar.GetComponent<VoxelDamageManager>().poolCarIndex = i;                                //set its pooling indexes
            opponentCar.GetComponent<VoxelDamageManager>().isActive = false;
            opponentCar.SetActive(false);                                                                   //deactivate it
            inactiveAiTransforms[i] = opponentCar.transform;                                                //add it to inactive array
        }//end for
        
        yield return new WaitForSeconds(0.1f);                                                              //again slack for instantiating
    }//end InstantiateDelayed

    /// <summary>
    /// Picks a random inactive car, flags it active, then rebuilds both arrays from the isActive
    /// flags of the full pool.
    /// </summary>
    void ActivateOpponents()
    {
        // The cap is checked against currentOpponentCount, which goes down only in
        // RecycleOpponent.
        if (currentOpponentCount >= maxOpponents || ALRORIOSingleton<GameManager>.I.inGame == false) { return; }    //if we already have max opponent count, dont activate new opponent

        // If every pooled car were active, this array would be empty and the lookup would throw.
        int spawnIndex = UnityEngine.Random.Range(0, inactiveAiTransforms.Length);      //randomly get not active transform
        GameObject carToActivate = inactiveAiTransforms[spawnIndex].gameObject;         //get the not active ai transform
        // The car must be flagged active before the rebuild so it moves out of the inactive array.
        carToActivate.GetComponent<VoxelDamageManager>().isActive = true;               //and activate it

        currentOpponentCount++;                                                         //increment current opponent count

        int activeCount = 0;              //count active
        int inactiveCount = 0;         //count inactive

        foreach(Transform t in allAiTransforms)             //for each car on all ai transforms
        {
            if (t.gameObject.GetComponent<VoxelDamageManager>().isActive)       //if its active
            {
                activeCount++;            //increment active count
            }//end if

            if (!t.gameObject.GetComponent<VoxelDamageManager>().isActive)      //if its not active
            {
                inactiveCount++;       //increment inactive count
            }//end if
        }//end foreach

        activeAiTransforms = new Transform[activeCount];              //define arrays
        inactiveAiTransforms = new Transform[inactiveCount];

        int activeIndex = 0;
        int inactiveIndex = 0;

        foreach (Transform t in allAiTransforms)                //again iterate all ai transforms
        {
            if (t.GetComponent<VoxelDamageManager>().isActive)        //if its active
            {
                activeAiTransforms[activeIndex] = t;              //add it to active transform array
                activeIndex++;                                    //incrememnt count
            }//end if
            
            if (t.GetComponent<VoxelDamageManager>().isActive == false)   //if its not active
            {
                inactiveAiTransforms[inactiveIndex] = t;          //add it to inactive transform array
                inactiveIndex++;                                  //and increment count
            }//end if
        }//end foreach

        ActivateNewOpponent(carToActivate);                     //finally activate the car

    }//end ActivateOpponents

    void ActivateNewOpponent(GameObject g)
    {
        // The int upper bound is exclusive, so every spawn point can be picked.
        int spawnIndex = UnityEngine.Random.Range(0, spawnPositionsParent.childCount);  //get spawn position
        g.transform.position = spawnPositions[spawnIndex].position;                         //set the carToActivate position
        g.transform.rotation = spawnPositions[spawnIndex].rotation;                         //and rotation

        // Kinematic is cleared here because DisableAI set it before the car was recycled.
        g.GetComponent<Rigidbody>().isKinematic = false;                                    //turn off kinematic setting
        g.SetActive(true);                                                                  //and turn it on also

		minimap.RegisterNewMiniMapBlip(g);                                                  //register to minimap

        StartCoroutine(ShowGreenLabel("Opponent ready!"));                                  //and give some indication
    }//end ActivateNewOpponent

    IEnumerator PreparePlayerValues()
    {
        yield return new WaitForSeconds(0.5f);                              //delay some frames

        // Player health is tracked as totalHP minus destroyedChunks, and the slider follows that.
        vdmPlayer = ALRORIOSingleton<GameManager>.I.playerObject.GetComponent<VoxelDamageManager>();   //get players vdm
        playerSlider.maxValue = vdmPlayer.totalHP;                                  //and its total HP
        playerSlider.value = vdmPlayer.totalHP;                                     //and current HP
    }//end PreparePlayerValues

    void Update()
    {
        // The 1 s guard keeps the slider from reading vdmPlayer before PreparePlayerValues has set
        // it at 0.5 s.
        if (ALRORIOSingleton<GameManager>.I.inGame && Time.timeSinceLevelLoad > 1)              //if we are in game and some frames passed
        {
            playerSlider.value = vdmPlayer.totalHP - vdmPlayer.destroyedChunks;             //update player sliders hp UI
        }//end if
    }//end Update

    /// <summary>
    /// Matches by poolCarIndex and skips the player. The car goes back to the inactive spot and
    /// resets its state, and the opponent count drops by one.
    /// </summary>
    public void RecycleOpponent(int opponentIndex)
    {
        GameObject opponent = null;                     //null opponent object

        foreach (Transform t in allAiTransforms)        //iterate all ai transforms
        {
			if(t.gameObject.GetComponent<VoxelDamageManager>().poolCarIndex == opponentIndex && t.gameObject.GetComponent<VoxelDamageManager>().isPlayer == false)   //if the index is equal
            {
                opponent = t.gameObject;                //asign it to opponent parameter
            }//end if
        }//end foreach

        if (opponent == null) { return; }               //if its null just return

        VoxelDamageManager v = opponent.GetComponent<VoxelDamageManager>();     //get opponent vdm
        // Rebuild restores the broken voxels, so the recycled car comes back whole.
        v.voxelVolume.Rebuild();                //reset its voxel volume
        v.destroyedChunks = 0;                  //zero its destroyed chunks
        v.explosionParticle.SetActive(false);   //disable particles
        v.fireParticle.SetActive(false);        //disable particles
        v.smokeParticle.SetActive(false);       //disable particles
        v.hpCanvas.SetActive(true);             //activate hp canvas
        // The drop happens at the dead car's spot, before it moves to the inactive position.
        GetComponent<PowerUpManagerVoxel>().DropHealth(opponent.transform); //give a chance to drop health where the opponent is disabled
        opponent.transform.position = inactivePosition.position;            //set position to inactive place
        opponent.transform.rotation = inactivePosition.rotation;            //and its rotation
        v.isDead = false;                       //set isDead state
        v.isActive = false;                     //and also active state
		// Undoes the navigator Stop and the script disable from DisableAI.
		opponent.GetComponent<SAICSmartAICar>().navigator.Resume();			//resume its AI movement
		opponent.GetComponent<SAICSmartAICar>().enabled = true;				//and enable the script
        currentOpponentCount--;                 //decrement current opponent count
        
    }//end RecycleOpponent

    public void ShowGreen(string text)
    {
        StartCoroutine(ShowGreenLabel(text));
    }//end ShowGreen

    public void ShowRed(string text)
    {
        StartCoroutine(ShowRedLabel(text));
    }//end ShowRed

    public void ShowRedLoop(string text)
    {
        StartCoroutine(ShowRedLabelLoop(text));
    }//end ShowRedLoop

    /// <summary>
    /// The red label is never hidden here, so "Player crushed!" stays on screen.
    /// </summary>
    IEnumerator ShowRedLabelLoop(string text)
    {
        redText.text = text;                //assign text
        redTextLabel.SetActive(true);       //active label
      
        yield return new WaitForSeconds(0.1f);      //wait for some time
    }//end ShowRedLabelLoop

    IEnumerator ShowRedLabel(string text)
    {                                               
        redText.text = text;                //assign text
        redTextLabel.SetActive(true);       //active label

        yield return new WaitForSeconds(1f);      //wait for some time

        redTextLabel.SetActive(false);      //and disable it
    }//end ShowRedLabel

    IEnumerator ShowGreenLabel(string text)
    {                       
        greenText.text = text;              //assign text
        greenTextLabel.SetActive(true);     //active label

        yield return new WaitForSeconds(1f);    //wait for some time

        greenTextLabel.SetActive(false);    //and disable it
    }//end ShowGreenLabel

    /// <summary>
    /// The amount is divided as a float and rounded up. Example: 20 becomes 7 at /3 and 4 at /6. In
    /// war mode it is then divided by 1.5, so 7 becomes 5.
    /// </summary>
    public void UpdateScore(int amount)
    {
        if (isItSpecial == "Yes")                                   //if special vehicle
        {
            amount = Mathf.CeilToInt(amount / 6f);                   //decrease score amount more
        }//end if
        else
        {
            amount = Mathf.CeilToInt(amount / 3f);                   //else decrease score amount
        }//end else

        if (isItWar)
        {
            amount = Mathf.CeilToInt(amount / 1.5f);
        }//end if
		
		
        totalDamage += amount;                                  //increment total damage
        scoreLabel.text = "Total Damage: $" + totalDamage;      //and set scoreLabel's text
    }//end UpdateScore

    public void UpdateOppCounter(int amount)
    {
        deadOpponentCount += amount;                            //increment dead opponennt count
        oppCounterLabel.text = "Opponents crushed: " + deadOpponentCount;   //and set opponent counter text
    }//end UpdateOppCounter

    public void UpdatePlayerBoost()
    {
        StartCoroutine(ActivateBoostParticles());   //activate particles
        
	    PlayerHandler ph = vdmPlayer.gameObject.GetComponent<PlayerHandler>();      //get player handler from player's vdm
	    // Adds boost with no upper limit here.
	    ph.currentBoost += 50f;								                        //increment boost
	
	    StartCoroutine(ShowGreenLabel("Boost added!!!"));                           //show green label
    }//end UpdatePlayerBoost

    public void UpdatePlayerHealth()
    {
        StartCoroutine(ActivateBoostParticles());                       //activate particles
        // Repairs a third of totalHP in integer terms. Example: totalHP 1000 with 500 destroyed
        // leaves 167.
        vdmPlayer.destroyedChunks = vdmPlayer.destroyedChunks - vdmPlayer.totalHP / 3; //give one third hp
        // Smoke is switched off only on a full repair; a partial repair leaves it on even below
        // half damage.
        if (vdmPlayer.destroyedChunks <= 0)
        {
            vdmPlayer.destroyedChunks = 0;                              //if below zero, make it zero
            vdmPlayer.smokeParticle.SetActive(false);                   //disable smoke
        }//end if

        // Rebuild restores the voxel model to match the repaired health.
        vdmPlayer.voxelVolume.Rebuild();                                //rebuild voxel contaner
        StartCoroutine(ShowGreenLabel("33% HP repaired!!!"));            //show repaired indication
    }//end UpdatePlayerHealth

    IEnumerator ActivateBoostParticles()
    {
        PlayerHandler ph = vdmPlayer.gameObject.GetComponent<PlayerHandler>();  //get player handler
        ph.boostParticles.SetActive(true);                  //show boost particles
        yield return new WaitForSeconds(1f);
        ph.boostParticles.SetActive(false);                 //then hide after a second
    }//end ActivateBoostParticles

    public void UpdatePlayerHealthByAiHit(int amount)
    {
        // Changes the player's damage count only; the player's own UpdateChunks is not called, so
        // reaching totalHP here does not end the game.
        vdmPlayer.destroyedChunks += amount;                //Update player's destroyedChunks values so that it updates UI of the player slider
    }//end UpdatePlayerHealthByAiHit

}//end VoxelArenaManager
