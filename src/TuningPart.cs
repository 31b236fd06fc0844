using UnityEngine;

/// <summary>
/// One selectable body part: its child objects are the interchangeable variants, at most one shown
/// at a time (plus child 0 when firstPartEnabled), with the choice stored per car and per object
/// name in PlayerPrefs.
/// </summary>
public class TuningPart : MonoBehaviour {
		public bool isShowroomDummy;
		public bool isPlayer;
		public bool firstPartEnabled;
		public GameObject oldActivePart;
		public GameObject currentActivePart;
		public int partChangePrice;
		public GameObject[] parts;
		public Renderer[] renderers;
		/// <summary>
		/// 999 means no variant chosen yet; NextPart, PrevPart and NoPartChange treat it as
		/// "default", so it must stay outside any real child index.
		/// </summary>
		public int oldActivePartIndex = 999;
		public int activePartIndex = 999;

	// Use this for initialization
	void Start () {
		// Scene 0 is the showroom, where the car being browsed is read from Showroom; in
		// every other scene the saved CarIndex is used.
		int currentCarIndex = 0;
		// defines the car that will be retrieved (it can be the selected car in showroom or the stored car in Prefs)
		if (Application.loadedLevel == 0) {
			currentCarIndex = Showroom.Instance.carIndex;
		} else {
			currentCarIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex"); // get the current car prefabIndex from PlayerPrefs
		}


		int partIndex = 0; // default part is always 0

		bool notDefaultCar = PlayerPrefs.HasKey (VehicleList.Instance.getPrefsPrefix () + "_carIndex_" + currentCarIndex + "_part_" + gameObject.name);
		Debug.Log("Starting up, checking pref: " + VehicleList.Instance.getPrefsPrefix() + "_carIndex_"+ currentCarIndex +"_part_" + gameObject.name + ", with result: notDefaultCar = " + notDefaultCar);
			if (notDefaultCar)
			{
				partIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_carIndex_"+ currentCarIndex +"_part_" + gameObject.name);
			} else {
				// 999 never matches a child index below, so no variant is switched on from prefs
				// unless firstPartEnabled turns on child 0.
				partIndex = 999; // case player never explored the Tune Up section, part = default
			}
			
		// Lets the vehicle root register this part; no error if nothing there handles AddPart.
		transform.root.SendMessage ("AddPart", this, SendMessageOptions.DontRequireReceiver);

			// initiate code
		int totalParts = transform.childCount;
		// parts must be filled before CheckPrefs and ApplyColorValues, which both index into it.
		parts = new GameObject[totalParts];
		
		int i = 0;
		foreach(Transform child in transform)
		{
			parts[i] = child.gameObject;
			child.gameObject.SetActive(false);
			if(partIndex == i)
			{
				Debug.Log ("Setting " + child.gameObject.name + " as active part due to Prefs Part Index value: " + partIndex);
				child.gameObject.SetActive(true);
				currentActivePart = child.gameObject;	
				activePartIndex = i;
			} else if(firstPartEnabled && i==0){
				child.gameObject.SetActive(true);
				currentActivePart = child.gameObject;	
				activePartIndex = i;
			}
			i++;
		}
		// initial check for prefs
		CheckPrefs ();

			// Re-shows the variant CheckPrefs picked; with 999 or an index past the last child
			// nothing matches and nothing changes.
			int j = 0;
			foreach(Transform child in transform)
			{
				
				if (j == oldActivePartIndex)
				{
					child.gameObject.SetActive(true);
				}
				j++;
			}

		ApplyColorValues ();

	}

	/// <summary>
	/// Repaints every variant with the colour saved for this car and part, stored as "r,g,b"
	/// floats; nothing happens when no colour is saved.
	/// </summary>
	public void ApplyColorValues () {
		int currentCarIndex = 0;
		// defines the car that will be retrieved (it can be the selected car in showroom or the stored car in Prefs)
		if (Application.loadedLevel == 0) { // in showroom
			currentCarIndex = Showroom.Instance.carIndex;
		} else { // everywhere else
			currentCarIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex"); // get the current car prefabIndex from PlayerPrefs
		}
		Debug.Log ("Applying color values for part " + gameObject.name  + ", carIndex: " + currentCarIndex);

		// APPLY COLOR VALUES IF STORED
		string carColorString = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix () + "_carIndex_" + currentCarIndex + "_current_color_" + gameObject.name);


		if (carColorString != string.Empty){

			string[] rgb = carColorString.Split(',');
			// Only the first three values are read, so any fourth value in the string is ignored;
			// fewer than three throws.
			Color colorRgb = new Color(float.Parse(rgb[0]), float.Parse(rgb[1]), float.Parse(rgb[2]));

			renderers = new Renderer[parts.Length];
			int k = 0;
			foreach (GameObject child in parts) {
				renderers[k] = child.GetComponent<MeshRenderer>();
				k++;
			}

			// do it only if it got renderers
			if (renderers.Length > 0)
			{
				foreach (MeshRenderer meshRenderer in renderers)
				{
					// Variants without a MeshRenderer leave null slots here and are skipped.
					if (meshRenderer == null) continue;
					foreach(Material mat in meshRenderer.materials){
						
						// Only materials using the car paint shader get recoloured, so decals,
						// glass and similar materials keep their own colour.
						if (mat.shader.name == "3DAutosports/Car Paint") {	
							mat.SetColor("_Color", colorRgb);
						}
					}



				}
			}


		}



	}



	/// <summary>
	/// Records the current choice as the "old" one so NoPartChange can go back to it; a saved index
	/// overrides the one Start picked.
	/// </summary>
	void CheckPrefs (){
		int partIndex = 0; // default part is always 0
		int currentCarIndex = 0;
		// defines the car that will be retrieved (it can be the selected car in showroom or the stored car in Prefs)
		if (Application.loadedLevel == 0) { // in showroom
			currentCarIndex = Showroom.Instance.carIndex;
		} else { // everywhere else
			currentCarIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex"); // get the current car prefabIndex from PlayerPrefs
		}
		// -----------------------------------------------------
		// check if should load old parts from PlayerPrefs:
		
		if(PlayerPrefs.HasKey(VehicleList.Instance.getPrefsPrefix () + "_carIndex_"+ currentCarIndex +"_part_" + gameObject.name)){
			partIndex = PlayerPrefs.GetInt(VehicleList.Instance.getPrefsPrefix() + "_carIndex_"+ currentCarIndex +"_part_" + gameObject.name);
			oldActivePartIndex = partIndex;
			// Assumes the saved index is within the current child count; a higher one throws here.
			oldActivePart = parts[oldActivePartIndex];
			activePartIndex = oldActivePartIndex;
			currentActivePart = oldActivePart;
			parts[0].SetActive(firstPartEnabled);
			oldActivePart.SetActive(true);
		}else
		{
			// With nothing saved, the old state is whatever Start selected, possibly 999 with no
			// active part.
			oldActivePartIndex = activePartIndex;
			oldActivePart = currentActivePart;
			
			if(parts[0]!=null) parts[0].SetActive(false);
			if(oldActivePart!=null){
			oldActivePart.SetActive(true);
			}
		}
		
	}
	public void NextPart()
	{
		// From 999 this overflows past the end and wraps to 0, so the first press shows variant 0.
		activePartIndex++;
		if(activePartIndex>parts.Length-1)
		{
			activePartIndex=0;
		}
		foreach(GameObject g in parts){
			g.SetActive(false);
		}
		parts[activePartIndex].SetActive(true);
		currentActivePart = parts[activePartIndex];
	}
	
	public void PrevPart()
	{
		// 999 goes to 0 rather than 998, which would be out of range.
		if(activePartIndex == 999){
			activePartIndex = 0;
		} else {
			activePartIndex--;
		}
		
		if(activePartIndex<0)
		{
			activePartIndex=parts.Length-1;
		}
		foreach(GameObject g in parts){
			g.SetActive(false);
		}
		parts[activePartIndex].SetActive(true);
		currentActivePart = parts[activePartIndex];
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Cancels browsing: restores the variant that was active before, then re-derives
	/// activePartIndex from whichever child is left visible.
	/// </summary>
	public void NoPartChange()
	{
		currentActivePart = oldActivePart;
		activePartIndex = oldActivePartIndex;
		
		foreach(Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
		if(activePartIndex!=999){
		currentActivePart.SetActive(true);
		}
		
		int i = 0;
		foreach(Transform child in transform)
		{
			
			if(firstPartEnabled && i==0){
				child.gameObject.SetActive(true);
			}
			// The last visible child wins, so with firstPartEnabled and a restored variant both
			// showing, the restored one becomes current.
			if (child.gameObject.activeInHierarchy)
			{
				currentActivePart = child.gameObject;
				activePartIndex = i;
			}
			i++;
		}
	}
	
	
}
