using UnityEngine;
using UnityEngine.UI;

//on the win canvas: shows the round total in its Text
public class DisplayTotal : MonoBehaviour {

    public void Display(int total)
    {
        GetComponent<Text>().text = total.ToString();
    }//end Display

}//end DisplayTotal
