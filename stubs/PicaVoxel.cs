// Stand-in for the PicaVoxel package (voxel volumes and their exploder). No voxels are held or
// rendered: Explode and Rebuild are only counted. The voxel engine's report of destroyed chunks is
// made by the host calling VoxelDamageManager.UpdateChunks.
using UnityEngine;

namespace PicaVoxel
{
    public class Exploder : MonoBehaviour
    {
        public enum ExplodeTargets
        {
            All,
            AllButSelf,
            SelfOnly
        }

        public float ExplosionRadius = 2f;
        public ExplodeTargets ExplodeTarget;

        // Test side: how many times Explode was called.
        public int explosionCount;

        public void Explode(Vector3 additionalVelocity)
        {
            explosionCount++;
        }
    }

    public class Volume : MonoBehaviour
    {
        // Test side: how many times Rebuild was called.
        public int rebuildCount;

        public void Rebuild()
        {
            rebuildCount++;
        }
    }
}
