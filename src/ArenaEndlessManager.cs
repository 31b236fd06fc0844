using UnityEngine;

//manager of the endless arena mode
public class ArenaEndlessManager : MonoBehaviour {

}//end ArenaEndlessManager
