// Stand-in for the EVP vehicle physics package (Edy's Vehicle Physics): the controller, input and
// camera components the scripts set up. No driving or physics is simulated; ResetVehicle only
// stops the car's Rigidbody and sets the car upright.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float brakeInput;
        public float maxSpeedForward = 27.78f;
        public float maxDriveForce = 2000f;
        public Transform centerOfMass;

        // Stops the car and sets it upright, keeping its heading.
        public void ResetVehicle()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
            }
            transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        }
    }

    public class VehicleStandardInput : MonoBehaviour
    {
        public bool continuousForwardAndReverse;
    }

    public class VehicleCameraController : MonoBehaviour
    {
        [System.Serializable]
        public class SmoothFollowSettings
        {
            public float rotationDamping = 3f;
            public bool followVelocity = true;
        }

        public Transform target;
        public Transform targetFixedPosition;
        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
    }
}
