using UnityEngine;

//turns the showroom vehicle about its up axis
public class ShowroomRotate : MonoBehaviour {

    public float rotationSpeed = 20f;   //degrees per second

    void Update()
    {
        transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
    }//end Update

}//end ShowroomRotate
