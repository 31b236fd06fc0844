/*
 * Drives the showroom's vehicle purchase panel. Each frame it reads the shown car from Showroom
 * and maps it to a slot in the price, stat and unlock arrays. It then switches between the select
 * button and a buy panel whose text and look depend on which unlock modes are on. Ownership is
 * kept in PlayerPrefs as one key per slot under VehicleList's prefix. Start copies those keys into
 * isUnlocked once, and BuyVehicle writes both the key and the flag, so the panel changes on the
 * next frame. Unlock progress (best time, level count, coins) comes from PlayerPrefs and
 * MenuHandlerMainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankShowroomHandler : MonoBehaviour {

	public const string format = "{0:00}:{1:00}";

	/// <summary>
	/// Found by a scene search on first access and then cached. Unity's overloaded null check makes
	/// it search again once the cached object is destroyed.
	/// </summary>
	static TankShowroomHandler _Instance;
	public static TankShowroomHandler Instance {
		get{
			if(_Instance==null)
				_Instance = FindObjectOfType<TankShowroomHandler>();
			return _Instance;
		}
	}

	/// <summary>
	/// More than one mode may be on. Each writes its own text, so the last one run in Update or
	/// BuyVehicle decides what the labels show.
	/// </summary>
	public bool unlockByTime = false;
	public bool unlockByLevel = false;
	public bool unlockByStars = false;
	public bool unlockByCash = false;

    public int[] arenaForbiddenCarIDs;
    public int[] highwayForbiddenCarIDs;
	// In game objects
	public GameObject selectButton;

	public GameObject cantSelectThisVehicle;
	public GameObject buyThisVehicle;
	public GameObject notEnoughCoins;

	public Text priceLabel;

	int playerCoins;

	public Text infoLabel;



	public Button editorButton;

	
	public int carIndex;
	/// <summary>
	/// Indexed by carIndex - 100. The value's meaning follows the mode: best-time seconds, star
	/// count, cash or level number. Its length sets how many slots Start checks, so isUnlocked
	/// needs at least as many entries, and speeds and accels must cover every shown car.
	/// </summary>
	public int[] vehiclePrices;

	bool forbidden;

	public Camera showroomCamera;
	int timesPlayed;
	int currentBestTime;
	
	float bestTimeSec;
	float bestTimeMin;


	public Sprite buyOn;
	public Sprite buyOff;
	Color buyColor;

	ColorBlock buyColors;
	public Button buyButton;

	public Color buyOnColor;
	public Color buyOffColor;

	public GameObject infoLabelBg;

	public bool[] isUnlocked;

	void Awake(){
		// Makes slot 0 owned on first run, so the first vehicle starts unlocked.
		if(!PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix()+"OwnedTankIndex0"))
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix()+"OwnedTankIndex0",1);

		editorButton.interactable = false;
	}

	// Use this for initialization
	void Start () {
		playerCoins = MenuHandlerMainMenu.Instance.playerCoins;

		string timesPlayedEndlessKey = VehicleList.Instance.getPrefsPrefix() + "_timesPlayedEndless";
		timesPlayed = PlayerPrefs.GetInt(timesPlayedEndlessKey);
		unlockedLevelCount = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix()+"unlockedLevelCount");

		currentBestTime = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix()+"_currentBestTime");

		if(unlockByTime){
			// Splits stored seconds for display, e.g. 95 gives 1 and 35, shown as "01:35".
			bestTimeMin = Mathf.FloorToInt(currentBestTime/60f);
			bestTimeSec = Mathf.FloorToInt(currentBestTime - (bestTimeMin*60));
			
			infoLabel.text = "Current best Time Trial time: " + string.Format(format, bestTimeMin, bestTimeSec);
		}

		// Iterates to check if a car is in list, not based on changing car index

		int index = 0;
		// Only the presence of the key counts, not its stored value.
		foreach(int vehiclePrice in vehiclePrices){
			if (PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix() + "OwnedTankIndex" + index)) {
				isUnlocked [index] = true;
			} else {
				isUnlocked [index] = false;
			}
			index += 1;
		}

		buyColors = buyButton.colors;


	}



	public GameObject vehicleStats;

	public Slider topSpeed;
	public Slider accel;

	public float[] speeds;
	public float[] accels;

	int unlockedLevelCount;

	// Update is called once per frame
	void Update () {
	 
		carIndex = Showroom.Instance.carIndex;
		playerCoins = MenuHandlerMainMenu.Instance.playerCoins;



		// Showroom car indices start at 100, so car 102 uses slot 2.
		int arrayIndex = carIndex - 100;


		topSpeed.value = speeds [arrayIndex];
		accel.value = accels [arrayIndex];

		if (isUnlocked [arrayIndex]) {
			buyThisVehicle.SetActive (false);
			priceLabel.gameObject.SetActive (false);
			selectButton.SetActive (true);
			infoLabelBg.SetActive (false);
			editorButton.interactable = true;


		} else {
			editorButton.interactable = false;
			if (unlockByTime) {
				buyThisVehicle.SetActive (true);
				infoLabelBg.SetActive (true);

				// The stored best time must be at or above the required value. Only the button's
				// normal color changes; the button is not disabled here, so BuyVehicle can still
				// show what is missing.
				if (currentBestTime >= vehiclePrices [arrayIndex]) {
						
					buyColors.normalColor = buyOnColor;
					buyButton.colors = buyColors;
				}
				else
				{
					buyColors.normalColor = buyOffColor;
					buyButton.colors = buyColors;
				}


				selectButton.SetActive (false);
				priceLabel.gameObject.SetActive (true);

				// E.g. a requirement of 150 seconds shows as "02:30".
				int bestTimeMinRequired = Mathf.FloorToInt(vehiclePrices [arrayIndex] / 60f);
				int bestTimeSecRequired = Mathf.FloorToInt(vehiclePrices [arrayIndex] - (bestTimeMinRequired*60));

				priceLabel.text = "Beat " + string.Format(format, bestTimeMinRequired, bestTimeSecRequired) + " in Time Trial mode to unlock this car.";
			}






			if (unlockByStars) {
				buyThisVehicle.SetActive (true);
				infoLabelBg.SetActive (true);

					// In star mode the star count is read from playerCoins. The buy state is shown
					// by swapping the child Image's sprite rather than the button color.
					if (playerCoins >= vehiclePrices [arrayIndex]) {
						buyThisVehicle.GetComponentInChildren<Image> ().sprite = buyOn;
					} else {
						buyThisVehicle.GetComponentInChildren<Image> ().sprite = buyOff;
					}
	

				selectButton.SetActive (false);
				priceLabel.gameObject.SetActive (true);
				priceLabel.text = "Earn " + vehiclePrices [arrayIndex].ToString () + " stars in Time Trial mode to unlock this car.";
			}
			if (unlockByCash) {
				buyThisVehicle.SetActive (true);
				infoLabelBg.SetActive (true);
				if (playerCoins >= vehiclePrices [arrayIndex]) {
					
					buyColors.normalColor = buyOnColor;
					buyButton.colors = buyColors;
				}
				else
				{
					buyColors.normalColor = buyOffColor;
					buyButton.colors = buyColors;
				}
				selectButton.SetActive (false);
				priceLabel.gameObject.SetActive (true);
				priceLabel.text = "Earn $" + vehiclePrices [arrayIndex].ToString () + " to unlock.";
			}

			if (unlockByLevel) {
				buyThisVehicle.SetActive (true);
				infoLabelBg.SetActive (true);

				if (unlockedLevelCount >= vehiclePrices [arrayIndex]) {
					buyThisVehicle.GetComponentInChildren<Image> ().sprite = buyOn;
				} else {
					buyThisVehicle.GetComponentInChildren<Image> ().sprite = buyOff;
				}
				selectButton.SetActive (false);
				priceLabel.gameObject.SetActive (true);
				priceLabel.text = "Finish level " + vehiclePrices [arrayIndex].ToString () + " in Career mode to unlock this car.";
			}
		}


		if (unlockByLevel) {
			// Shows the next playable level, so a count of 4 reads as "5 / total".
			infoLabel.text = "Current unlocked level: " + (unlockedLevelCount+1) + " / " + ALRORIOSingleton<MenuLevelManager>.I.menuLevels.Length;
		}

		if(unlockByStars){
			// The maximum is three stars per menu level.
			infoLabel.text = "Current stars earned: " + MenuHandlerMainMenu.Instance.playerCoins + " / " + ALRORIOSingleton<MenuLevelManager>.I.menuLevels.Length*3;
		}
		
		if(unlockByCash){
			infoLabel.text = "Current cash earned: $" + MenuHandlerMainMenu.Instance.playerCoins;
		}
	}

	/// <summary>
	/// Called from the buy button. On success it saves ownership and sets isUnlocked, so Update
	/// switches to the select button. Only cash mode takes the price off the balance and saves it;
	/// the other modes keep their counters. On failure it shows notEnoughCoins with each active
	/// mode's requirement, and the last one written wins.
	/// </summary>
	public void BuyVehicle(){

		int arrayIndex = carIndex - 100;

		// Each counter counts only in its own mode; stars and cash are both kept in playerCoins.
		if ((unlockByTime && currentBestTime >= vehiclePrices [arrayIndex]) || (unlockByLevel && unlockedLevelCount >= vehiclePrices [arrayIndex]) || ((unlockByStars || unlockByCash) && playerCoins >= vehiclePrices[arrayIndex])) {
			notEnoughCoins.SetActive(false);

			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "OwnedTankIndex" + arrayIndex, 1);
			isUnlocked[arrayIndex] = true;
			if (unlockByCash) {

				int newCoins = MenuHandlerMainMenu.Instance.playerCoins - vehiclePrices [arrayIndex];
				MenuHandlerMainMenu.Instance.playerCoins = newCoins;
				PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix() + "PlayerCoins", newCoins);

				infoLabel.text = "Current cash earned: $" + newCoins;
			}
		} else {

			if (unlockByTime) {

				notEnoughCoins.SetActive (true);
				int bestTimeMinRequired = Mathf.FloorToInt (vehiclePrices [arrayIndex] / 60f);
				int bestTimeSecRequired = Mathf.FloorToInt (vehiclePrices [arrayIndex] - (bestTimeMinRequired * 60));

				notEnoughCoins.GetComponentInChildren<Text>().text = "Reach " + string.Format (format, bestTimeMinRequired, bestTimeSecRequired) + " in Time Trial to unlock.";
			}

			

			if (unlockByStars) {
				notEnoughCoins.SetActive (true);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Needs " + vehiclePrices [arrayIndex].ToString () + " stars to unlock.";
			}
			if (unlockByCash) {
				notEnoughCoins.SetActive (true);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Needs $" + vehiclePrices [arrayIndex].ToString () + " cash to unlock.";
			}


			if (unlockByLevel) {
				notEnoughCoins.SetActive (true);
				notEnoughCoins.GetComponentInChildren<Text>().text = "Finish level " + vehiclePrices [arrayIndex].ToString () + " to unlock.";
			}
		}
	}
}
