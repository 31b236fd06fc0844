using UnityEngine;

/// <summary>
/// Has no fields or logic; its Start and Update do nothing.
/// </summary>
public class LookAtPart : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
