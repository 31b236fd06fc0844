// Stand-in for Unity Standard Assets' CrossPlatformInput (the on-screen and device input axes).
// There is no input device: the host or a test sets an axis, the scripts read it.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // An axis nobody set reads 0.
        public static float GetAxisRaw(string name)
        {
            float value;
            if (name != null && axes.TryGetValue(name, out value))
            {
                return value;
            }
            return 0f;
        }

        // Host side: sets the axis value the scripts will read.
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        // Host side: all axes back to 0.
        public static void Reset()
        {
            axes.Clear();
        }
    }
}
