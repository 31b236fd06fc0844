/*
 * Runs the part tuning screen. It switches between an orbit camera around the car and a follow
 * camera that eases toward the chosen part, and it manages the buy panel for part changes.
 * TuningController registers the car through setCarGameObject. SelectTunePart picks a part and
 * camera target, and NextPart and PrevPart step through options while refreshing the buy button.
 * BuySelectedPart or BackFromTuningBuy ends the selection and returns to the orbit view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TuningHandler : ALRORIOSingleton<TuningHandler> {


	public TuningController tc;

	public float speed = 3.0f;

	public TuningPart selectedPart;

	public SmootherFollow sf;
	public OrbitCamera oc;
	public Transform cameraTargets;

	public Transform startingTarget;
	public Transform flyingTarget;
	public Transform currentTargetPart;

	public bool switchingCam = false;
	CamHelper ch;

	public int selectedCarIndex;

	// Use this for initialization
	void Start () {
		currentTargetPart = startingTarget;
		buyControls.SetActive (false);
		sf.enabled = false;
		oc.enabled = true;
	}

	// Update is called once per frame
	void Update () {

		// flyingTarget moves toward the part at speed units per second. While a switch runs, the
		// follow camera settings are eased with the same step. E.g. speed 3 at 60 frames per
		// second gives 0.05, closing 5% of each remaining gap per frame.
		float step = speed * Time.deltaTime; // calculate distance to move
		flyingTarget.position = Vector3.MoveTowards(flyingTarget.position, currentTargetPart.position, step);

		if (switchingCam) {
			sf.distance = Mathf.Lerp (sf.distance, ch.distance, step);
			sf.maxDriftRange = Mathf.Lerp (sf.maxDriftRange, ch.maxDriftRange, step);
			sf.angleX = Mathf.Lerp (sf.angleX, ch.angleX, step);
			sf.angleY = Mathf.Lerp (sf.angleY, ch.angleY, step);
		}
	}



	public void setCarGameObject(GameObject car){
	
		tc = car.GetComponent<TuningController> ();
		sf.target = flyingTarget;
		oc.target = car.transform;

	}


	public void SelectTunePart(string goName){

		// Matches parts by substring, and when several match, the last one in the list stays
		// selected. Camera targets need an exact name.
		foreach (TuningPart tp in tc.tp) {
			if (tp.gameObject.name.Contains (goName)) {
				selectedPart = tp;
				Debug.Log ("Tuning selected for " + tp.gameObject.name);


			}
		}
		foreach (Transform t in cameraTargets) {
			if (t.gameObject.name == goName) {
				currentTargetPart = t;
				sf.target = flyingTarget;
				StartCoroutine(SwitchCamSettings(t.gameObject));

			}
		}

		sf.ChangeTarget ();

		buyControls.SetActive (true);
		tuningControls.SetActive (false);
		sf.enabled = true;
		oc.enabled = false;

		playerCash = MenuHandlerMainMenu.Instance.playerCoins;



		// When cash is below the part price the button is greyed and disabled but stays visible.
		// Whether it is shown at all is decided below.
		if (playerCash < selectedPart.partChangePrice) {
			buyButton.GetComponent<Image> ().sprite = buyOff;
			buyButton.GetComponent<Button> ().enabled = false;

		} else {
			buyButton.GetComponent<Image> ().sprite = buyOn;
			buyButton.GetComponent<Button> ().enabled = true;
		}

		priceLabel.text = "$" + selectedPart.partChangePrice.ToString ();

		// The buy button and its price panel, two levels above the label, are hidden when
		// activePartIndex is 999 or the shown option is the one already bought.
		if (selectedPart.activePartIndex == 999 || selectedPart.oldActivePartIndex == selectedPart.activePartIndex) {
			buyButton.SetActive(false);
			priceLabel.transform.parent.parent.gameObject.SetActive(false);
		}else {
			buyButton.SetActive(true);
			priceLabel.transform.parent.parent.gameObject.SetActive(true);	
		}
			


	}


	/// <summary>
	/// Blends the follow camera toward the target's CamHelper values for one second. After that,
	/// Update stops easing and keeps the values reached.
	/// </summary>
	IEnumerator SwitchCamSettings(GameObject g){
		switchingCam = true;
		ch = g.GetComponent<CamHelper> ();
		yield return new WaitForSeconds (1f);
		switchingCam = false;
	}

	// UI
	public GameObject tuningControls;
	public GameObject buyControls;

	public GameObject buyButton;
	public Text priceLabel;
	public Sprite buyOn;
	public Sprite buyOff;

	public int playerCash;
	/// <summary>
	/// Steps the part first, so the checks below use the new option's index and price.
	/// </summary>
	public void NextPart(){
		selectedPart.NextPart ();
		playerCash = MenuHandlerMainMenu.Instance.playerCoins;
		if (selectedPart.activePartIndex == 999 || selectedPart.oldActivePartIndex == selectedPart.activePartIndex) {
			buyButton.SetActive(false);
			priceLabel.transform.parent.parent.gameObject.SetActive(false);
		}else {
			buyButton.SetActive(true);
			priceLabel.transform.parent.parent.gameObject.SetActive(true);	
		}

		if (playerCash < selectedPart.partChangePrice) {
			buyButton.GetComponent<Image> ().sprite = buyOff;
			buyButton.GetComponent<Button> ().enabled = false;

		} else {
			buyButton.GetComponent<Image> ().sprite = buyOn;
			buyButton.GetComponent<Button> ().enabled = true;
		}
	}

	public void PrevPart(){
		selectedPart.PrevPart ();
		playerCash = MenuHandlerMainMenu.Instance.playerCoins;

		
		if (selectedPart.activePartIndex == 999 || selectedPart.oldActivePartIndex == selectedPart.activePartIndex) {
			buyButton.SetActive(false);
			priceLabel.transform.parent.parent.gameObject.SetActive(false);
		}else {
			buyButton.SetActive(true);
			priceLabel.transform.parent.parent.gameObject.SetActive(true);	
		}

		
		if (playerCash < selectedPart.partChangePrice) {
			buyButton.GetComponent<Image> ().sprite = buyOff;
			buyButton.GetComponent<Button> ().enabled = false;
			
		} else {
			buyButton.GetComponent<Image> ().sprite = buyOn;
			buyButton.GetComponent<Button> ().enabled = true;
		}
	}

	public void BackFromTuningBuy(){
		tuningControls.SetActive (true);
		buyControls.SetActive (false);
		oc.enabled = true;
		sf.enabled = false;
		sf.target = startingTarget;
		
		// Hands the cancel to the part through NoPartChange once the camera is back on the orbit
		// view.
		selectedPart.NoPartChange ();
		
	}

	public void BuySelectedPart(){
		Debug.Log("Bought: "+selectedPart.name+", partIndex: "+selectedPart.activePartIndex+", price: "+selectedPart.partChangePrice);

		// Coins are deducted and saved first. The chosen part is then stored under the shown car's
		// index, which TuningPart reads, plus the part object's name.
		selectedCarIndex = Showroom.Instance.carIndex;
		MenuHandlerMainMenu.Instance.playerCoins -= selectedPart.partChangePrice;
		PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix()+"PlayerCoins", MenuHandlerMainMenu.Instance.playerCoins);
		PlayerPrefs.SetInt (VehicleList.Instance.getPrefsPrefix()+"_carIndex_"+selectedCarIndex+"_part_"+selectedPart.gameObject.name,selectedPart.activePartIndex);
		
		// Marking the bought option as the old one means a later NextPart or PrevPart hides the
		// buy button while that option is shown.
		selectedPart.oldActivePart = selectedPart.currentActivePart;
		selectedPart.oldActivePartIndex = selectedPart.activePartIndex;
		
		buyControls.SetActive (false);
		
		StartCoroutine (ReturnCamDelayed ());


	}


	/// <summary>
	/// Keeps the follow camera on the part for two seconds, then hands control back to the orbit
	/// camera and the tuning controls.
	/// </summary>
	IEnumerator ReturnCamDelayed(){
		yield return new WaitForSeconds (2f);
		
		tuningControls.SetActive (true);
		oc.enabled = true;
		sf.enabled = false;
		sf.target = startingTarget;

	}
}
