// Stand-in for the traffic waypoints package (cars following waypoint paths). No car is moved:
// s_Waypoints keeps its speed limit and whether StopCollider stopped it.
using UnityEngine;

public class s_Waypoints : MonoBehaviour
{
    public float speedLimit;

    // Test side: the last status given to StopCollider.
    public bool isStopped;

    public void StopCollider(bool status)
    {
        isStopped = status;
    }
}

// Multiplayer variant; the scripts only look it up.
public class s_Waypoints_MP : MonoBehaviour
{
}
