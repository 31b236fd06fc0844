// Stand-in for the camera and mini-map packages (follow, orbit and vehicle cameras, the mini map).
// Nothing is moved or drawn: the components only keep what the scripts set on them.
using System.Collections.Generic;
using UnityEngine;

public class SmootherFollow : MonoBehaviour
{
    public Transform target;
    public float distance;
    public float maxDriftRange;
    public float angleX;
    public float angleY;

    // The camera would start gliding to its new target; nothing moves here.
    public void ChangeTarget()
    {
    }
}

public class OrbitCamera : MonoBehaviour
{
    public Transform target;
}

// The scripts only look it up.
public class VehicleCamera : MonoBehaviour
{
}

public class MiniMap : MonoBehaviour
{
    public List<GameObject> blips = new List<GameObject>();

    public void RegisterNewMiniMapBlip(GameObject g)
    {
        blips.Add(g);
    }
}
