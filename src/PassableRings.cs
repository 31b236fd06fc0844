using UnityEngine;

//holder whose children are the level's rings
public class PassableRings : MonoBehaviour {

}//end PassableRings
