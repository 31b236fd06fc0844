using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

//just a script to call SceneManager.LoadScene from a UI button
public class EditorMenuHelper : MonoBehaviour {
    public void LoadVoxelEditor()
    {
        // The index is stored before loading so the editor scene can read which car to edit.
        SetEditingVehicleIndex();       //See at SetEditingVehicleIndex method
        StartCoroutine(LoadSceneDelayed());   //call IEnumerator to delay scene load
    }

    IEnumerator LoadSceneDelayed()
    {
        ALRORIOSingleton<AdManager>.I.DisplayInterstitial();
        // The one second wait runs after the interstitial is requested and before the scene loads.
        yield return new WaitForSeconds(1);     //wait for 1 second

        // Loads by build index 1, so the build order must keep the editor scene there.
        SceneManager.LoadScene(1);              //and finally, load second scene
    }//end LoadSceneDelayed

    public void SetEditingVehicleIndex()
    {
        PlayerPrefs.SetInt("editingVehicleIndex", Showroom.Instance.carIndex);  //store the showroom's current car index
    }//end SetEditingVehicleIndex
}//end EditorMenuHelper
