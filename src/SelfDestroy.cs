using UnityEngine;
using System.Collections;

public class SelfDestroy : MonoBehaviour {



	// Use this for initialization
	void Start () 
	{
		// Removes the object one second after it starts.
		StartCoroutine("DestroyObject");
	}

	//self destroy after one second
	IEnumerator DestroyObject()
	{
		yield return new WaitForSeconds(1f);
		Destroy (this.gameObject);
	}
}
