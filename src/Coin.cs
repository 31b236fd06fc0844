using UnityEngine;

//marks a coin pickup
public class Coin : MonoBehaviour {

}//end Coin
