/*
 * Spawns one loot item through LootManager at a given point, chosen by a weighted random pick over
 * nomeItens. An empty name at the chosen index drops nothing.
 */
using Photon.Pun;
using UnityEngine;

public class LootDrop : MonoBehaviour {

    public float[] probabilidades;
    public string[] nomeItens;
    public bool usarRotacaoInimigo;

    public void DroparItem (Vector3 posicao)
    {
        int itemIndex = ItemAleatorio();
        if(!string.IsNullOrEmpty(nomeItens[itemIndex]))
        {
            // The drop height comes from this object, not from the passed position.
            posicao.y = transform.position.y;
            if(!usarRotacaoInimigo)
            {
                LootManager.Instance.DropItem(nomeItens[itemIndex], posicao, Quaternion.identity);
                return;
            }

            LootManager.Instance.DropItem(nomeItens[itemIndex], posicao, transform.rotation);
        }
    }

    int ItemAleatorio ()
    {
        float probTotal = 0;

        foreach (float prob in probabilidades)
        {
            probTotal += prob;
        }

        // Cumulative walk: weights 1 and 3 give a total of 4, and rand 2.5 fails index 0, drops to
        // 1.5 and lands on index 1.
        float rand = Random.value * probTotal;

        for (int i = 0; i < probabilidades.Length; i++)
        {
            if (rand < probabilidades[i])
            {
                return i;
            }
            else
            {
                rand -= probabilidades[i];
            }
        }

        return 0;
    }
}
