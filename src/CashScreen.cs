using UnityEngine;

/// <summary>
/// An empty MonoBehaviour with no behaviour.
/// </summary>
public class CashScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
