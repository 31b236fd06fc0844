/*
 * Holds one car's tuning parts and paints its body from a saved color. In the showroom it hands
 * its GameObject to TuningHandler, which reads this part list when a part is picked. In every
 * scene it applies the stored color for the relevant car index.
 */
using UnityEngine;
using System.Collections.Generic;

public class TuningController : MonoBehaviour {

	public List<TuningPart> tp;

	public int partCount = 0;

	// Use this for initialization
	void Start () {

		// The tuning screen is in the showroom (scene 0) only.
		if (Application.loadedLevel == 0) {
			ALRORIOSingleton<TuningHandler>.I.setCarGameObject (gameObject);
		}
		ApplyColorValues ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Appends a part and bumps partCount along with it.
	/// </summary>
	public void AddPart(TuningPart tpart){
		partCount++;
		tp.Add (tpart);
	}



	public void ApplyColorValues(){

		Renderer[] renderers;
		int carIndex = 0;
		// the car shown in the showroom, or the stored car everywhere else
		if (Application.loadedLevel == 0) {
			carIndex = Showroom.Instance.carIndex;
		} else {
			carIndex = PlayerPrefs.GetInt (VehicleList.Instance.getPrefsPrefix () + "CarIndex");
		}

		string colorString = PlayerPrefs.GetString (VehicleList.Instance.getPrefsPrefix()+"current_color_carIndex_"+carIndex);

		// The saved value is three comma-separated floats, e.g. "1,0,0.5". When no color was
		// saved, the materials keep their colors.
		if (colorString != string.Empty) {
			string[] rgb = colorString.Split (',');
			Color color = new Color (float.Parse (rgb [0]), float.Parse (rgb [1]), float.Parse (rgb [2]));
			
			// Every object tagged Chasis in the scene is repainted, not only this car's children.
			// Only materials using the car paint shader get the color.
			GameObject[] chasises = GameObject.FindGameObjectsWithTag ("Chasis");
			
			
			renderers = new Renderer[chasises.Length];
			int i = 0;
			foreach (GameObject g in chasises) {
				renderers [i] = g.GetComponent<MeshRenderer> ();
				i++;
			}
			if (renderers.Length > 0) {
				foreach (MeshRenderer meshRenderer in renderers) {
					
					foreach (Material mat in meshRenderer.materials) {
						if (mat.shader.name == "3DAutosports/Car Paint") {
							
							mat.SetColor ("_Color", color);
						}
						
						
					}
					
				}
				
				
				
			}
		}
	}
}
