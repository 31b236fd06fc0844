using UnityEngine;

/// <summary>
/// Per-target camera settings that TuningHandler blends the follow camera toward.
/// </summary>
public class CamHelper : MonoBehaviour {

	public float distance;
	public float maxDriftRange;
	public float angleX;
	public float angleY;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
