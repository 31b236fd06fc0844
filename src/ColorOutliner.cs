using UnityEngine;
using UnityEngine.UI;

//just outline color buttons
public class ColorOutliner : MonoBehaviour {

    public GameObject[] colorButtons;   //color buttons, GameObject array

	void Start () 
    {
        
	}//end Start
	
    /// <summary>
    /// Buttons are matched by name, so two buttons sharing a name would both be outlined. Every
    /// button needs an Outline component.
    /// </summary>
    public void ToggleOutline(GameObject g)      //outlines the selected color button
    {
        foreach (GameObject go in colorButtons)     //for all color buttons
        {
            if (g.name == go.name)  //if its pressed
            {
                go.GetComponent<Outline>().enabled = true;  //enable outline
            }//end if
            else                    
            {
                go.GetComponent<Outline>().enabled = false; //otherwise disable it
            }//end else
        }//end foreach
    }//end ToggleOutline
}//end ColorOutliner
