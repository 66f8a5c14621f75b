using UnityEngine;

/// <summary>
/// Spawns its prefab over the network once the NetworkManager counts enough players. NetworkManager
/// asks every registered spawner again whenever a player is spawned.
/// </summary>
public class NetworkedSpawnerComponent : MonoBehaviour
{
    public GameObject SpawnPrefab;
    public int PlayersNeeded = 2;
    private bool bSpawned = false;

    public void CheckEnoughPlayers()
    {
        if (bSpawned || NetworkManager.GetNetworkManager() == null)
            return;

        if (NetworkManager.GetNetworkManager().GetPlayerCount() >= PlayersNeeded)
        {
            bSpawned = true;
            if (SpawnPrefab != null && Network.isServer)
                Network.Instantiate(SpawnPrefab, transform.position, transform.rotation, 0);
        }
    }
}
