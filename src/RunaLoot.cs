/*
 * Loot that grants the base score, then draws one rune id from ids by the weights in
 * probabilidades and passes it to RunaManager.ColetarRuna.
 */
using UnityEngine;

public class RunaLoot : Loot {

    public int[] ids;
    public float[] probabilidades;
    RunaManager runaManager;

    void Awake () {
        // Requires a scene object tagged RunaManager; it is looked up once in Awake.
        runaManager = GameObject.FindGameObjectWithTag ("RunaManager").GetComponent<RunaManager> ();
    }

    int SortearRuna () {
        float probTotal = 0;

        for (int i = 0; i < probabilidades.Length; i++) {
            probTotal += probabilidades[i];
        }

        float rand = Random.value * probTotal;

        for (int i = 0; i < probabilidades.Length; i++) {
            if (rand < probabilidades[i]) {
                return i;
            } else {
                rand -= probabilidades[i];
            }
        }

        return 0;
    }

    public override void ColetarLoot(GameObject jogador) {
        base.ColetarLoot(jogador);
        // ids and probabilidades are indexed together, so ids needs at least as many entries as
        // probabilidades.
        runaManager.ColetarRuna(ids[SortearRuna()]);
    }

}
