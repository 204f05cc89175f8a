/*
 * Drops loot items and shows floating loot texts by prefab name. Offline, each item has its own
 * object pool. Online, only the master client spawns items as room objects, and other clients'
 * calls do nothing. Text pools are created in both modes.
 */
using EZObjectPools;
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class LootManager : MonoBehaviour
{
    public GameObject[] itens;
    public GameObject[] textoItens;

    public int[] poolSizes;

    private Dictionary<string, EZObjectPool> pools;
    private Dictionary<string, Transform> itensTransform;

    public static LootManager Instance;


    private void Awake()
    {
        Instance = this;

        pools = new Dictionary<string, EZObjectPool>();

        if (PhotonNetwork.OfflineMode)
        {
            for (int i = 0; i < itens.Length; ++i)
            {
                // poolSizes is matched to itens and textoItens by index.
                pools[itens[i].name] = EZObjectPool.CreateObjectPool(itens[i], itens[i].name, poolSizes[i], true, true, false);
            }
        }
        else
        {
            itensTransform = new Dictionary<string, Transform>();
            for (int i = 0; i < itens.Length; ++i)
            {
                // The prefab's own position and rotation are kept as an offset for online drops.
                itensTransform[itens[i].name] = itens[i].transform;
            }
        }
        

        // Iterates over poolSizes, so textoItens needs at least that many entries; null entries
        // get no pool.
        for (int i = 0; i < poolSizes.Length; ++i)
        {
            if (textoItens[i] != null)
                pools[textoItens[i].name] = EZObjectPool.CreateObjectPool(textoItens[i], textoItens[i].name, poolSizes[i], true, true, false);
        }
    }

    public void DropItem(string itemName, Vector3 position, Quaternion rotation)
    {
        if (PhotonNetwork.OfflineMode)
        {
            pools[itemName].TryGetNextObject(position, rotation);
        }
        else if (PhotonNetwork.IsMasterClient)
        {
            object[] data = null;

            // Names containing Ninho spawn with enemy speed and ID data at the exact position,
            // with no offset.
            if (itemName.Contains("Ninho"))
            {
                data = InimigoManager.Instance.GetInstantiateData();
                
                PhotonNetwork.InstantiateRoomObject(itemName, position, rotation, 0, data);
            }
            else
            {
                if (itemName.Contains("BombaPresente"))
                {
                    data = InimigoManager.Instance.GetInstantiateBombData();
                }

                // The prefab offset is composed in: a drop at (1, 0, 1) for a prefab at (0, 0.5,
                // 0) appears at (1, 0.5, 1).
                PhotonNetwork.InstantiateRoomObject(itemName, position + itensTransform[itemName].position, rotation * itensTransform[itemName].rotation, 0, data);
            }
        }
    }

    public void ShowTextLoot(string textLootName, Vector3 position, Quaternion rotation)
    {
        // Works in both modes, because text pools are always created in Awake.
        pools[textLootName].TryGetNextObject(position, rotation);
    }
}
