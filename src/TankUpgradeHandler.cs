/*
 * Drives the vehicle upgrade screen for three stats: top speed, drive force and aim speed.
 * PullData loads the selected car, the coin total and the three saved upgrade levels, then fills
 * in the sliders, price labels, buy buttons and a random hint. Each Upgrade method charges the
 * car's price for that stat, saves the new level and the coin total to PlayerPrefs, and redraws
 * the sliders and buttons. SaveDataForSelectedVehicle turns the levels into final stat values and
 * stores them. TankUpgrades later reads the speed and aim speed values back during play. Per-car
 * arrays are indexed by the showroom car index minus 100, while PlayerPrefs keys use the unshifted
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TankUpgradeHandler : MonoBehaviour {



	[Header ("References")]
	public Slider speedSlider;
	public Slider forceSlider;
	public Slider aimSpeedSlider;
	public Text speedPriceLabel;
	public Text forcePriceLabel;
	public Text aimSpeedPriceLabel;
	/// <summary>
	/// Each buy image sits on a GameObject that also holds a Button and has children named Image
	/// and Text, which SetIcons toggles; the Text child is shown only when the stat is maxed out.
	/// </summary>
	public Image speedBuyImage;
	public Image forceBuyImage;
	public Image aimSpeedBuyImage;
	/// <summary>
	/// upgColors is a copy of upgButton's ColorBlock, taken in Start. ColorBlock is a struct, so an
	/// edit reaches a buy button only when it is assigned back, and a color set for one button
	/// carries over to the buttons handled after it.
	/// </summary>
	Color upgColor;
	ColorBlock upgColors;
	public Button upgButton;
	public Color upgOnColor;
	public Color upgOffColor;
	public Sprite maxOutImage;
	public Sprite noBuyImage;
	public Sprite buyImage;
	public Text hintLabel;

	
	[Header ("Debug")]
	public int selectedCarIndex;
	public int playerCash;
	public int currentSpeedUpgradeIndex;
	public int currentForceUpgradeIndex;
	public int currentAimSpeedUpgradeIndex;

	[Header ("Max Values")]
	public float maxTopSpeed;
	public float maxDriveForce;
	public float maxAimSpeed;
	/// <summary>
	/// Highest upgrade level per stat; the Upgrade methods refuse to go past it and SetIcons shows
	/// the maxed state once a level reaches it.
	/// </summary>
	public int maxUpgrades;

	
	[Header ("Starting Values")]
	public float[] startingTopSpeeds;
	public float[] startingDriveForces;
	public float[] startingAimSpeeds;

	[Header ("Upgrade Factors")]
	public float topSpeedUpgFactor;
	public float driveForceUpgFactor;
	public float aimSpeedUpgFactor;

	[Header ("Price Settings")]
	public int[] priceTopSpeed;
	public int[] priceDriveForce;
	public int[] priceAimSpeed;

	[Header ("Hints")]
	public string[] hints;

	// Use this for initialization
	void Start () {
		// Until this runs, upgColors holds default values, so SetIcons should not be called before
		// Start.
		upgColors = upgButton.colors;
	}

	public void PullData () {
		// This must run before the calls below, since SetSliderValues, SetNextUpgradePrices and
		// SetIcons all index arrays by selectedCarIndex.
		selectedCarIndex = GetSelectedCarIndex();
		playerCash = MenuHandlerMainMenu.Instance.playerCoins;

		// Keys use the unshifted index: showroom car 102 maps to selectedCarIndex 2 and reads
		// ...SpeedIndex_102. PlayerPrefs.GetInt returns 0 for a missing key, so a car that was
		// never upgraded starts at level 0.
		selectedCarIndex += 100;
		currentSpeedUpgradeIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "SpeedIndex_" + selectedCarIndex.ToString ());
		currentForceUpgradeIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "ForceIndex_" + selectedCarIndex.ToString());
		currentAimSpeedUpgradeIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "AimSpeedIndex_" + selectedCarIndex.ToString ());
		// The index is shifted back before the refresh calls, because they index the arrays with
		// the zero-based value.
		selectedCarIndex -= 100;

		SetSliderValues ();
		SetNextUpgradePrices ();
		SetHint ();

	}

	/// <summary>
	/// Clears only the in-memory levels; the saved levels stay in PlayerPrefs and come back on the
	/// next PullData.
	/// </summary>
	public void BackToShowRoom (){
		currentSpeedUpgradeIndex = 0;
		currentForceUpgradeIndex = 0;
		currentAimSpeedUpgradeIndex = 0;
	}

	/// <summary>
	/// Example: a start speed of 40, factor 5 and level 3 give 55. With wholeNumbers on, the slider
	/// rounds the value and clamps it to maxValue, so a base plus upgrades above the maximum shows
	/// as a full bar.
	/// </summary>
	public void SetSliderValues () {
		speedSlider.wholeNumbers = true;
		speedSlider.maxValue = maxTopSpeed;
		speedSlider.value = startingTopSpeeds[selectedCarIndex] + topSpeedUpgFactor * currentSpeedUpgradeIndex;

		forceSlider.wholeNumbers = true;
		forceSlider.maxValue = maxDriveForce;
		forceSlider.value = startingDriveForces[selectedCarIndex] + driveForceUpgFactor * currentForceUpgradeIndex;

		aimSpeedSlider.wholeNumbers = true;
		aimSpeedSlider.maxValue = maxAimSpeed;
		aimSpeedSlider.value = startingAimSpeeds[selectedCarIndex] + aimSpeedUpgFactor * currentAimSpeedUpgradeIndex;

		// Called here so that every refresh after a purchase also updates the buy buttons.
		SetIcons ();
	}

	/// <summary>
	/// Puts each stat's button into one of three states, checked in order. Affordable and below
	/// maxUpgrades: button enabled, upgOnColor as normal color, icon shown. Maxed: button disabled,
	/// Text child shown instead of the icon. Otherwise short of cash: button disabled, upgOffColor
	/// as disabled color, icon shown.
	/// </summary>
	public void SetIcons (){

		// speed
		if (currentSpeedUpgradeIndex < maxUpgrades && playerCash >= priceTopSpeed [selectedCarIndex]) {
			speedBuyImage.GetComponent<Button>().interactable = true;
			upgColors.normalColor = upgOnColor;
			speedBuyImage.GetComponent<Button>().colors = upgColors;
			speedBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = true;
			speedBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
		}else if(currentSpeedUpgradeIndex >= maxUpgrades){
			speedBuyImage.GetComponent<Button>().interactable = false;
			speedBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = false;
			speedBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = true;
		}else if (playerCash <= priceTopSpeed [selectedCarIndex]){
			speedBuyImage.GetComponent<Button>().interactable = false;
			speedBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = true;
			speedBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
			upgColors.disabledColor = upgOffColor;
			speedBuyImage.GetComponent<Button>().colors = upgColors;
		}

		// force
		if (currentForceUpgradeIndex < maxUpgrades && playerCash >= priceDriveForce [selectedCarIndex]) {
			upgColors.normalColor = upgOnColor;
			forceBuyImage.GetComponent<Button>().colors = upgColors;
			forceBuyImage.GetComponent<Button>().interactable = true;
			forceBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = true;
			forceBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
		}else if(currentForceUpgradeIndex >= maxUpgrades){
			forceBuyImage.GetComponent<Button>().interactable = false;
			forceBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = false;
			forceBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = true;
		}else if (playerCash <= priceDriveForce [selectedCarIndex]){
			forceBuyImage.GetComponent<Button>().interactable = false;
			forceBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = true;
			forceBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
			upgColors.disabledColor = upgOffColor;
			forceBuyImage.GetComponent<Button>().colors = upgColors;
		}

		// aim speed
		if (currentAimSpeedUpgradeIndex < maxUpgrades && playerCash >= priceAimSpeed [selectedCarIndex]) {
			upgColors.normalColor = upgOnColor;
			aimSpeedBuyImage.GetComponent<Button>().colors = upgColors;
			aimSpeedBuyImage.GetComponent<Button>().interactable = true;
			aimSpeedBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = true;
			aimSpeedBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
		}else if(currentAimSpeedUpgradeIndex >= maxUpgrades){
			aimSpeedBuyImage.GetComponent<Button>().interactable = false;
			aimSpeedBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = false;
			aimSpeedBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = true;
		}else if (playerCash <= priceAimSpeed [selectedCarIndex]){
			aimSpeedBuyImage.GetComponent<Button>().interactable = false;
			aimSpeedBuyImage.transform.FindChild ("Image").GetComponent<Image>().enabled = true;
			aimSpeedBuyImage.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
			upgColors.disabledColor = upgOffColor;
			aimSpeedBuyImage.GetComponent<Button>().colors = upgColors;
		}
	}

	/// <summary>
	/// Shows the car's flat price per stat; since the price does not depend on level, the labels
	/// need no refresh after a purchase.
	/// </summary>
	public void SetNextUpgradePrices() {
		speedPriceLabel.text = "$" + priceTopSpeed [selectedCarIndex];
		forcePriceLabel.text = "$" + priceDriveForce [selectedCarIndex];
		aimSpeedPriceLabel.text = "$" + priceAimSpeed [selectedCarIndex];
	}

	public void SetHint () {
		// The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
		// hints.Length - 1.
		int randomHintIndex = Random.Range(0, hints.Length);
		hintLabel.text = "Hint: " + hints[randomHintIndex];
	}
	
	public int GetSelectedCarIndex (){
		// Subtracts 100 to turn the showroom index into an array index; for example, 103 gives 3.
		return Showroom.Instance.carIndex-100;
	}

	/// <summary>
	/// Buys one speed level: checks cash and cap, raises the level, saves it under the unshifted
	/// key, deducts the car's price from the shared coin total, stores that total and redraws.
	/// Example: 500 coins, price 200 and level 0 of 3 give level 1 and 300 coins.
	/// </summary>
	public void UpgradeTopSpeed (){
		if(playerCash >= priceTopSpeed[selectedCarIndex] && currentSpeedUpgradeIndex < maxUpgrades)
		{
			currentSpeedUpgradeIndex += 1;
			selectedCarIndex += 100;
			Debug.Log (VehicleList.Instance.getPrefsPrefix () + "SpeedIndex_" + selectedCarIndex.ToString ()  + ", upgIndex: " + currentSpeedUpgradeIndex);
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "SpeedIndex_" + selectedCarIndex.ToString (), currentSpeedUpgradeIndex); // apply new speed
			// The index is shifted back before the price lookup, which uses the zero-based index.
			selectedCarIndex -= 100;
			MenuHandlerMainMenu.Instance.playerCoins -= priceTopSpeed[selectedCarIndex];
			// playerCash mirrors MenuHandlerMainMenu.Instance.playerCoins; the two must agree
			// because the checks here and in SetIcons read playerCash.
			playerCash = MenuHandlerMainMenu.Instance.playerCoins;
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", playerCash);
			SetSliderValues ();
		}
	}

	/// <summary>
	/// Same steps as UpgradeTopSpeed, using the drive force level, key and price.
	/// </summary>
	public void UpgradeDriveForce (){
		if(playerCash >= priceDriveForce[selectedCarIndex] && currentForceUpgradeIndex < maxUpgrades)
		{
			currentForceUpgradeIndex += 1;
			selectedCarIndex += 100;

			Debug.Log (VehicleList.Instance.getPrefsPrefix () + "ForceIndex_" + selectedCarIndex.ToString ()  + ", upgIndex: " + currentForceUpgradeIndex);
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "ForceIndex_" + selectedCarIndex.ToString (), currentForceUpgradeIndex); // apply new force
			selectedCarIndex -= 100;
			MenuHandlerMainMenu.Instance.playerCoins -= priceDriveForce[selectedCarIndex];
			playerCash = MenuHandlerMainMenu.Instance.playerCoins;
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", playerCash);
			SetSliderValues ();
		}
	}

	/// <summary>
	/// Same steps as UpgradeTopSpeed, using the aim speed level, key and price.
	/// </summary>
	public void UpgradeAimSpeed (){
		if(playerCash >= priceAimSpeed[selectedCarIndex] && currentAimSpeedUpgradeIndex < maxUpgrades)
		{
			currentAimSpeedUpgradeIndex += 1;
			selectedCarIndex += 100;
			
			Debug.Log (VehicleList.Instance.getPrefsPrefix () + "AimSpeedIndex_" + selectedCarIndex.ToString ()  + ", upgIndex: " + currentAimSpeedUpgradeIndex);
			PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix () + "AimSpeedIndex_" + selectedCarIndex.ToString (), currentAimSpeedUpgradeIndex); // apply new aim speed
			selectedCarIndex -= 100;
			MenuHandlerMainMenu.Instance.playerCoins -= priceAimSpeed[selectedCarIndex];
			playerCash = MenuHandlerMainMenu.Instance.playerCoins;
			PlayerPrefs.SetInt(VehicleList.Instance.getPrefsPrefix () + "PlayerCoins", playerCash);
			SetSliderValues ();
		}
	}

		
	/// <summary>
	/// Computes final stat values with the same base + factor * level formula as SetSliderValues
	/// and stores them as floats under the unshifted car index. It uses the in-memory levels, so it
	/// reflects whatever PullData or an Upgrade method last set, and unlike the sliders these
	/// values are not clamped to the max values.
	/// </summary>
	public void SaveDataForSelectedVehicle (){

		int carIndex = selectedCarIndex + 100;

		float speedValue = startingTopSpeeds[selectedCarIndex] + topSpeedUpgFactor * currentSpeedUpgradeIndex;
		PlayerPrefs.SetFloat (VehicleList.Instance.getPrefsPrefix () + "SpeedValue_" + carIndex.ToString(), speedValue); 

		float forceValue = startingDriveForces[selectedCarIndex] + driveForceUpgFactor * currentForceUpgradeIndex;
		PlayerPrefs.SetFloat (VehicleList.Instance.getPrefsPrefix () + "ForceValue_" + carIndex.ToString(), forceValue);

		float aimSpeedValue = startingAimSpeeds[selectedCarIndex] + aimSpeedUpgFactor * currentAimSpeedUpgradeIndex;
		PlayerPrefs.SetFloat (VehicleList.Instance.getPrefsPrefix () + "AimSpeedValue_" + carIndex.ToString(), aimSpeedValue);

		Debug.Log ("Setting " + speedValue + " top speed, " + forceValue + " drive force, " + aimSpeedValue + " aim speed FINAL values for vehicleIndex: " + carIndex);
	}

}
