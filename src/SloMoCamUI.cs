using UnityEngine;
using System.Collections;

//This class is used for blinking the slow motion camera UI
public class SloMoCamUI : MonoBehaviour {
    /// <summary>
    /// Each half-cycle lasts 0.3 s, so the UI shows for 0.3 s and hides for 0.3 s while enabled.
    /// </summary>
    public GameObject bgImg;        //the bg image game object
    public GameObject textLabel;    //the text display game object

    private Coroutine blinkRoutine; //the running blink coroutine

    void OnEnable()
    {
        bgImg.SetActive(true);       //activate bg
        textLabel.SetActive(true);   //text label
        // The handle is kept so OnDisable stops only this coroutine.
        blinkRoutine = StartCoroutine(Blink());            //and blink the object
    }//end OnEnable

    /// <summary>
    /// Both objects are hidden on disable whatever phase the blink was in.
    /// </summary>
    void OnDisable()
    {
        if (blinkRoutine != null)
        {
            StopCoroutine(blinkRoutine);     //stop the blink IEnumerator
        }//end if
        bgImg.SetActive(false);     //disable bg
        textLabel.SetActive(false);  //text label
    }//end OnDisable

    IEnumerator Blink()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            bgImg.SetActive(false);         //bg
            textLabel.SetActive(false);      //text label
            yield return new WaitForSeconds(0.3f);
            bgImg.SetActive(true);          //bg
            textLabel.SetActive(true);       //text label
        }//end while
    }//end Blink

    void Update()
    {
    }//end Update
}//end SloMoCamUI
