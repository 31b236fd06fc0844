using UnityEngine;

//holder whose children are the level's coins and energy pickups
public class CollectableObjets : MonoBehaviour {

}//end CollectableObjets
