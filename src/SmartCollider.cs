using UnityEngine;
using System.Collections;

// This script is attached to invisible colliders for indestructability on Voxel vehicles
// Sets its collider shape to a destroyed shape
public class SmartCollider : MonoBehaviour {
    /// <summary>
    /// Child order is the contract: index 1 is the fully destroyed chunk used by the back collider,
    /// index 2 is the front chunk.
    /// </summary>
    public GameObject chunkContainer;   //where chunks are, first child is fully destroyed
    public GameObject activeChunk;      //calculated value, front/back
    MeshCollider mCollider;             //mesh collider of the SmartCollider object
    public bool isFront;                //ifself is front

	// Use this for initialization
	void Start () 
    {
        mCollider = gameObject.GetComponent<MeshCollider>();    //mesh collider of the object
        StartCoroutine(SetUpMeshData());                        //start IEnumerator method
	}//end Start

    IEnumerator SetUpMeshData()
    {
        // Waits one second first because the chunk children are not there at Start.
        yield return new WaitForSeconds(1.0f);      //give some slack for chunks, they arent instant

        int index = 1;  
        foreach (Transform t in chunkContainer.transform)       //for each child on chunkContainer (chunks container)
        {
            if (isFront && index == 2)      //if the first child is fully destroyed chunk, second child is the front chunk
            {
                activeChunk = t.gameObject; //use it
            }//end if

            if (index == 1 && isFront == false)     //if its not front collider and index is 1, the first child is the active chunk
            {
                activeChunk = t.gameObject;
            }//end if

            index++;    //increment index
        }//end foreach

        // If the container has too few children, activeChunk stays unset and this throws.
        MeshFilter mf = activeChunk.GetComponent<MeshFilter>();   //get the mesh filter of chunk

        // Clearing sharedMesh first makes the MeshCollider rebuild from the same mesh reference
        // once it is reassigned.
        mCollider.sharedMesh = null;        //null the shared mesh
        mf.sharedMesh.RecalculateBounds();  //recalculate mesh bounds
        mCollider.sharedMesh = mf.sharedMesh;   //asign it to mesh collider
    }//end SetUpMeshData
}//end SmartCollider
