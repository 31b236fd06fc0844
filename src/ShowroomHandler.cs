/*
 * Shows whether the selected showroom car is owned and, if not, what unlocks it; it also carries
 * out purchases. Each frame, Update copies the index from Showroom and the coin count from the
 * main menu handler, then sets the stat sliders, buttons and labels from the per-car arrays. Four
 * flags choose the unlock rule (best time, level reached, stars or cash), and vehiclePrices holds
 * each car's threshold for that rule. Ownership is stored per car as an OwnedCarIndex key in
 * PlayerPrefs; Start reads these keys into isUnlocked and BuyVehicle writes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowroomHandler : MonoBehaviour {

    /// <summary>
    /// Two-digit minutes and seconds: 2 and 5 give "02:05".
    /// </summary>
    public const string format = "{0:00}:{1:00}";

	private static ShowroomHandler _Instance;
	public static ShowroomHandler Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = GameObject.FindObjectOfType<ShowroomHandler>();
			}
			return _Instance;
		}
	}


	public bool unlockByTime = false;
	public bool unlockByLevel = false;
	public bool unlockByStars = false;
	public bool unlockByCash = false;

	
	public int[] arenaForbiddenCarIDs;
	public int[] highwayForbiddenCarIDs;

	public GameObject selectButton;

	public GameObject cantSelectThisVehicle;
	public GameObject buyThisVehicle;

	public GameObject notEnoughCoins;

	public Text priceLabel;
	public Text infoLabel;

	public Button editorButton;


	private int playerCoins = 0;
	public int carIndex;
	/// <summary>
	/// Per-car thresholds: seconds in time mode, a level count in level mode, and stars or cash
	/// otherwise.
	/// </summary>
	public int[] vehiclePrices;

	private bool forbidden;

	public Camera showroomCamera;

	private int timesPlayed;

	private int currentBestTime;
	private float bestTimeSec;
	private float bestTimeMin;

	public Sprite buyOn;
	public Sprite buyOff;

	private Color buyColor;
	private ColorBlock buyColors;
	public Button buyButton;
	public Color buyOnColor;
	public Color buyOffColor;

	public GameObject infoLabelBg;

	/// <summary>
	/// Must be at least as long as vehiclePrices, and together with speeds and accels it must cover
	/// every index Showroom can select.
	/// </summary>
	public bool[] isUnlocked;

	public GameObject vehicleStats;

	public Slider topSpeed;
	public Slider accel;

	public float[] speeds;
	public float[] accels;

    private int unlockedLevelCount;

	void Awake()
	{

		// Makes sure car 0 counts as owned, so a new player has something to select.
		if(! PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex0"))
			{
				PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex0", 1);
			}
		// Stays disabled until Update sees an owned car selected.
		editorButton.interactable = false;


	}
	
	// Use this for initialization
	void Start () 
	{
		playerCoins = MenuHandlerMainMenu.Instance.playerCoins;

        //get the player total stars for unlocking vehicles
        string prefsPrefix = VehicleList.Instance.getPrefsPrefix ();
		string prefsPlayed = prefsPrefix + "_timesPlayedEndless";

		timesPlayed = PlayerPrefs.GetInt(prefsPlayed);

        unlockedLevelCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix () + "unlockedLevelCount");

        currentBestTime = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix () + "_currentBestTime");

		if (unlockByTime == true) {
			// For example, 135 seconds gives 2 minutes and 15 seconds, shown as "02:15".
			bestTimeMin = Mathf.FloorToInt(currentBestTime / 60f);
			bestTimeSec = Mathf.FloorToInt(currentBestTime - (bestTimeMin*60));

			infoLabel.text = "Current best Time Trial time: " + string.Format(format,bestTimeMin, bestTimeSec);
		}

		int index = 0;
		// isUnlocked is filled by position, one entry per price. A car counts as owned if its key
		// exists, whatever value the key holds.
		foreach(int price in vehiclePrices)
		{
			if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix () + "OwnedCarIndex" + index.ToString()))
			{
				isUnlocked[index] = true;
			}
			else
			{
				isUnlocked[index] = false;
			}
			index++;
		}

		// ColorBlock is a struct, so this is a copy, and every change is written back through
		// buyButton.colors.
		buyColors = buyButton.colors;

	}

	void Update()
	{
		// Reading these every frame lets the panel follow the selection without being notified.
		carIndex = Showroom.Instance.carIndex;
		playerCoins = MenuHandlerMainMenu.Instance.playerCoins;

		topSpeed.value= speeds[carIndex];
		accel.value = accels[carIndex];

		if(isUnlocked[carIndex])
		{
			buyThisVehicle.SetActive(false);
			priceLabel.gameObject.SetActive(false);
			selectButton.SetActive(true);
			infoLabelBg.SetActive(false);

			editorButton.interactable = true;
			
			
		}
		else //not yet bought by the player
		{
			editorButton.interactable = false;

			// If several unlock flags are set, each block runs and the last one's price text wins.
			if(unlockByTime == true)
			{
					buyThisVehicle.SetActive(true);
					infoLabelBg.SetActive(true);

					// The stored best time is compared against the price as a threshold in
					// seconds; the buy button tint turns on once it reaches the price.
					if(currentBestTime >= vehiclePrices[carIndex])
					{
						buyColors.normalColor = buyOnColor;
						buyButton.colors = buyColors;
					}
					else
					{
						buyColors.normalColor = buyOffColor;
						buyButton.colors = buyColors;
					}

					selectButton.SetActive(false);

					priceLabel.gameObject.SetActive(true);

					int min = Mathf.FloorToInt(vehiclePrices[carIndex] / 60f);
					int sec = Mathf.FloorToInt(vehiclePrices[carIndex] - (min*60));

					priceLabel.text = "Beat " + string.Format(format, min, sec) + " in Time Trial mode to unlock this car.";
			}

			if(unlockByStars == true)
			{
				buyThisVehicle.SetActive(true);
					infoLabelBg.SetActive(true);
				
					// Stars mode shows affordability by swapping the buy image's sprite; cash and
					// time modes tint the button instead.
					if(playerCoins >= vehiclePrices[carIndex])
					{
						buyThisVehicle.GetComponentInChildren<Image>().sprite = buyOn;
					}
					else
					{
						buyThisVehicle.GetComponentInChildren<Image>().sprite = buyOff;
					}
					
					selectButton.SetActive(false);
					
					priceLabel.gameObject.SetActive(true);

					priceLabel.text = "Earn " + vehiclePrices[carIndex].ToString() + " stars in Time Trial mode to unlock this car.";
			}



			if(unlockByCash == true)
			{
				buyThisVehicle.SetActive(true);
					infoLabelBg.SetActive(true);
				
					if(playerCoins >= vehiclePrices[carIndex])
					{
						buyColors.normalColor = buyOnColor;
						buyButton.colors = buyColors;
					}
					else
					{
						buyColors.normalColor = buyOffColor;
						buyButton.colors = buyColors;
					}
					
					selectButton.SetActive(false);
					
					priceLabel.gameObject.SetActive(true);

				priceLabel.text = "Earn $" + vehiclePrices[carIndex].ToString() + " to unlock.";
			}

            if (unlockByLevel == true)
            {
                buyThisVehicle.SetActive(true);
				infoLabelBg.SetActive(true);

                if (unlockedLevelCount >= vehiclePrices[carIndex])
                {
                    buyThisVehicle.GetComponentInChildren<Image>().sprite = buyOn;
                }
                else
                {
                    buyThisVehicle.GetComponentInChildren<Image>().sprite = buyOff;
                }

				selectButton.SetActive(false);

                priceLabel.gameObject.SetActive(true);

                priceLabel.text = "Finish level " + vehiclePrices[carIndex].ToString() + " in Career mode to unlock this car.";
            }
		}

        if (unlockByLevel == true)
        {
            // Shows the next level as one-based, so a count of 2 reads "3 / N".
            infoLabel.text = "Current unlocked level: " + (unlockedLevelCount+1) + " / " + ALRORIOSingleton<MenuLevelManager>.I.menuLevels.Length;
        }

        if (unlockByStars == true)
        {
            // The maximum is three stars per menu level.
            infoLabel.text = "Current stars earned: " + MenuHandlerMainMenu.Instance.playerCoins + " / " + (ALRORIOSingleton<MenuLevelManager>.I.menuLevels.Length * 3);
        }

		if (unlockByCash == true) {
			infoLabel.text = "Current cash earned: $" + MenuHandlerMainMenu.Instance.playerCoins;
		}

        
	}

	public void BuyVehicle()
	{
		// Each counter counts only in its own mode (stars and cash both read playerCoins); only cash
		// mode takes away the price.
		if((unlockByTime && currentBestTime >= vehiclePrices[carIndex]) || (unlockByLevel && unlockedLevelCount >= vehiclePrices[carIndex]) || ((unlockByStars || unlockByCash) && playerCoins >= vehiclePrices[carIndex]))
		{
			notEnoughCoins.SetActive(false);
			// Start reads this key back as owned on later visits.
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedCarIndex" + carIndex.ToString(), 1);
			isUnlocked[carIndex] = true;

			if(unlockByCash == true)
			{
				// Only cash mode spends. 500 coins minus a price of 300 leaves 200, which is
				// written to the menu handler, to this copy and to PlayerCoins in PlayerPrefs.
				int newCoins = MenuHandlerMainMenu.Instance.playerCoins - vehiclePrices[carIndex];

				MenuHandlerMainMenu.Instance.playerCoins = newCoins;
				playerCoins = newCoins;
				PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", newCoins);
				infoLabel.text = "Current cash earned: $" + newCoins;
			}
		}
		else //not enough coins/times/stars to buy it
		{
			// Each active mode sets its own message; with several flags set, the last one written
			// stays.
			if (unlockByTime == true) {
				notEnoughCoins.SetActive(true);
				int min = Mathf.FloorToInt(vehiclePrices[carIndex] / 60f);
				int sec = Mathf.FloorToInt(vehiclePrices[carIndex] - (min * 60));

				notEnoughCoins.GetComponentInChildren<Text>().text = "Reach " + string.Format(format, min, sec) + " in Time Trial to unlock.";
			}

			if(unlockByStars == true)
			{
				notEnoughCoins.SetActive(true);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Needs " + vehiclePrices[carIndex].ToString() + " stars to unlock.";
			}
		
			if(unlockByCash == true)
			{
				notEnoughCoins.SetActive(true);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Needs $" + vehiclePrices[carIndex].ToString() + " cash to unlock.";
			}

            

            if (unlockByLevel == true)
            {
                notEnoughCoins.SetActive(true);

                notEnoughCoins.GetComponentInChildren<Text>().text = "Finish level " + vehiclePrices[carIndex].ToString() + " to unlock.";
            }
		}
	}
}
