/*
 * Holds tuning values for the selected car, grouped by Header in the inspector, along with two
 * helpers that show or hide a given panel object.
 */
using UnityEngine;

using LitJson;

public class ModHandler : MonoBehaviour {

    public int selectedCarIndex;

    public float vehicleMass;
    /// <summary>
    /// Range limits the inspector slider for the next field only; the five ratio and anti-roll
    /// fields use 0 to 1.
    /// </summary>
    [Header("Handling & behavior")]
    [Range(0.0f, 1.0f)]
    public float antiRoll = 0.2f;
    public float maxSteerAngle = 35.0f;

    [Header("Motor")]
    public float maxSpeedForward = 27.78f;
    public float maxDriveForce = 2000.0f;
    public float driveForceToMaxSlip = 1000.0f;

    [Header("Brakes")]
    public float maxBrakeForce = 3000.0f;
    public float brakeForceToMaxSlip = 1000.0f;
    public float maxBrakeSlip = 2.0f;

    [Header("Driving aids")]
    [Range(0.0f, 1.0f)]
    public float tcRatio = 1.0f;
    [Range(0.0f, 1.0f)]
    public float absRatio = 1.0f;
    [Range(0.0f, 1.0f)]
    public float espRatio = 0.5f;

    // Use this for initialization
    void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Both helpers act on the object passed in, so a button can target any panel; a null argument
    /// throws.
    /// </summary>
    public void OpenModPanel(GameObject g)
    {

        g.SetActive(true);

    }

    public void CloseModPanel(GameObject g)
    {

        g.SetActive(false);

    }

}
