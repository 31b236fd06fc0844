using UnityEngine;

//used to set center of mass of the vehicle car
//can be use with other vehicle controller

public class SetCOM : MonoBehaviour {

    public Transform COM;

	// Use this for initialization
	void Start () {

        // Local COM position is scaled by this object's scale, so a child at z 1 on an object
        // scaled by 2 gives z 2.
        GetComponent<Rigidbody>().centerOfMass = new Vector3(
            COM.localPosition.x * transform.localScale.x,
            COM.localPosition.y * transform.localScale.y,
            COM.localPosition.z * transform.localScale.z);
    }
}
