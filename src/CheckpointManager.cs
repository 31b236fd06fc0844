using UnityEngine;

public class CheckpointManager : MonoBehaviour
{

    public Transform LevelCheckpoints;
    public Transform[] checkpoints;

    public int totalCheckPoints;
    public int lastSpotPassedIndex;

    public string leaderboardID;

    public Material checkpointMat;
    public Material checkpointMatAlt;

    // Use this for initialization
    void Start()
    {

        // Slot 0 is the spawn start position, and the level's child checkpoints follow from index
        // 1.
        checkpoints = new Transform[LevelCheckpoints.childCount + 1];
        checkpoints[0] = SceneVehicleSpawner.Instance.startingPosition;
        int index = 1;

        foreach (Transform checkpoint in LevelCheckpoints)
        {

            checkpoints[index] = checkpoint;
            // Checkpoint meshes are hidden at start.
            checkpoints[index].gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
            index++;

        }

        totalCheckPoints = index - 1;

        lastSpotPassedIndex = 0;

    }

    /// <summary>
    /// Moves to the next checkpoint and stops at the last one, so extra passes stay at
    /// totalCheckPoints. GameManager respawns the car at that checkpoint.
    /// </summary>
    public void UpdateCheckpointIndex()
    {

        lastSpotPassedIndex++;

        if (lastSpotPassedIndex > totalCheckPoints)
        {
            lastSpotPassedIndex = totalCheckPoints;
        }

        ALRORIOSingleton<GameManager>.I.lastCheckpointSpawnPoint = checkpoints[lastSpotPassedIndex];

    }

}
