using UnityEngine;
using UnityEngine.UI;

//start lights: GameManager switches the sprites and plays the sounds
public class SemaphoreBar : MonoBehaviour {

    public Image currentlight;      //image showing the lights

    public Sprite onelight;
    public Sprite twolights;
    public Sprite threelights;

    public AudioSource semaphoreWarm;   //played on the first two lights
    public AudioSource semaphoreGo;     //played on the last light

}//end SemaphoreBar
