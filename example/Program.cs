using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads the showroom, picks a vehicle and level 1 the way the menu's buttons do,
/// then runs the arena for the seconds given (default 30; add "tank" to drive a tank). There is no
/// physics or voxel engine here, so the host reports what they would: once a second the player and
/// the nearest opponent touch and lose chunks, and the player drives through the pickups at 8 s.
/// </summary>
public static class Program
{
    const float Step = 0.02f;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 30f;
        bool tank = args.Length > 1 && args[1] == "tank";

        Scenes.Register();
        EngineHost.LoadScene(0);
        EngineHost.Run(1f, Step);

        if (tank)
        {
            GameObject.Find("CarPanel").SetActive(false);
            Showroom.Instance.SetTankMode(true);
            GameObject.Find("Canvas").transform.Find("TankPanel").gameObject.SetActive(true);
        }
        MenuHandlerMainMenu.Instance.ShowroomMenu();
        EngineHost.Frame(Step);
        SelectCar select = UnityEngine.Object.FindObjectOfType<SelectCar>();
        if (tank) select.SelectedTank();
        else select.SelectedCar();
        GPGSActions.I.QuickSceneMatchSingle("1");
        EngineHost.Frame(Step);

        EngineHost.Frame(Step);
        GameManager.I.SetPlayerReady();
        float nextContact = 1f, nextShell = 2f;
        bool pickedUp = false;
        for (float t = 0f; t < seconds; t += Step)
        {
            EngineHost.Frame(Step);
            if (!GameManager.I.inGame || GameManager.I.brakeOnStart) continue;
            if (t >= nextContact)
            {
                nextContact += 1f;
                Contact();
            }
            if (tank && t >= nextShell)
            {
                nextShell += 2f;
                GameManager.I.FireTankShell();
            }
            if (!pickedUp && t >= 8f)
            {
                pickedUp = true;
                Collider body = GameManager.I.playerObject.transform.Find("Body").GetComponent<Collider>();
                foreach (PowerUpVoxel p in UnityEngine.Object.FindObjectsOfType<PowerUpVoxel>())
                    p.SendMessage("OnTriggerEnter", body, SendMessageOptions.DontRequireReceiver);
            }
        }

        VoxelArenaManager arena = SimulatorManager.I.GetComponent<VoxelArenaManager>();
        VoxelDamageManager player = GameManager.I.playerObject.GetComponent<VoxelDamageManager>();
        Console.WriteLine("---- after " + seconds + " s in " + SimulatorManager.I.currentLevelName + " with " + GameManager.I.playerObject.name);
        Console.WriteLine("run going: " + GameManager.I.inGame + ", clock: " + TimeManager.I.GetFormatedTime());
        Console.WriteLine("opponents active: " + arena.currentOpponentCount + ", crushed: " + arena.deadOpponentCount);
        Console.WriteLine("total damage: $" + arena.totalDamage + ", player HP: " + (player.totalHP - player.destroyedChunks) + " / " + player.totalHP);
        Console.WriteLine("coins: " + PlayerPrefs.GetInt(Scenes.Prefix + "PlayerCoins"));
        if (MenuHandlerGameplay.Instance.gameoverCanvas.activeSelf)
            Console.WriteLine(MenuHandlerGameplay.Instance.gameoverCanvas.GetComponentInChildren<Text>().text);
        Console.WriteLine("script exceptions: " + EngineHost.Exceptions.Count);
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }

    // What physics and the voxel engine would report: the player and the nearest live opponent
    // touch, both lose chunks, and an opponent with no chunks left is dead.
    static void Contact()
    {
        GameObject player = GameManager.I.playerObject;
        foreach (Transform ai in SimulatorManager.I.GetComponent<VoxelArenaManager>().activeAiTransforms)
        {
            VoxelDamageManager vdm = ai.GetComponent<VoxelDamageManager>();
            if (vdm.isDead || !vdm.isActive) continue;
            GameObject aiBody = ai.Find("Body").gameObject, playerBody = player.transform.Find("Body").gameObject;
            Vector3 point = (ai.position + player.transform.position) / 2f;
            ai.gameObject.SendMessage("OnCollisionEnter", new Collision(playerBody.GetComponent<Collider>(), point), SendMessageOptions.DontRequireReceiver);
            player.SendMessage("OnCollisionEnter", new Collision(aiBody.GetComponent<Collider>(), point), SendMessageOptions.DontRequireReceiver);
            vdm.UpdateChunks(45, aiBody);
            vdm.UpdateChunks(15, playerBody);
            player.GetComponent<VoxelDamageManager>().UpdateChunks(10, playerBody);
            if (vdm.destroyedChunks >= vdm.totalHP) vdm.AIisDead();
            return;
        }
    }
}
