// Stand-in for the SAIC smart AI car package (AI opponents driving along a navigator).
// No driving is done: the navigator only keeps whether it was stopped.
using UnityEngine;

public class SAICSmartAICar : MonoBehaviour
{
    [System.Serializable]
    public class Navigator
    {
        public bool isStopped;

        public void Stop()
        {
            isStopped = true;
        }

        public void Resume()
        {
            isStopped = false;
        }
    }

    public Transform COM;
    public Navigator navigator = new Navigator();
}
