using UnityEngine;

//This class holds the WarpSpeed effect references
public class WarpBoost : MonoBehaviour {
    /// <summary>
    /// Holds references only; no behaviour of its own.
    /// </summary>
    public GameObject warpParticle;

    public Camera mainCam; 

	// Use this for initialization
	void Start () 
    {
        
	}//end Start
	
	// Update is called once per frame
	void Update () 
    {
        
	}//end Update
}//end WarpBoost
