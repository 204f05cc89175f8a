/*
 * Sells a weapon item: buying hands the configured weapon to the buyer's inventory and logs an
 * analytics event with the item key, round and map. Entering the trigger shows the character
 * avatar only when the shop canvas is visible in co-op play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Armamento : ItemPartida {
    public GameObject armamento;
    public GameObject avatarPersonagem;
    public bool trocarAoComprar = true;
    public override void Comprar() {
        this.jogador.GetComponentInChildren<Inventario>().SetNovaArma(this.armamento, this.trocarAoComprar);

        string eventName= "ArmamentoComprado";
		var eventData = new Dictionary<string, object>
		{
			{"nome",NOME_KEY},
			{"round",RoundManager.Instance.roundAtual},
			{"mapa",GameManager.Instance.nomeMapa}
		};
		Analytics.CustomEvent(eventName, eventData);
    }

    protected override void OnTriggerEnter(Collider other) {
        base.OnTriggerEnter(other);
        if(this.canvasUI.activeInHierarchy == true && GameManager.Instance.Coop) {
            this.avatarPersonagem.SetActive(true);
        }
        else{
            this.avatarPersonagem.SetActive(false);
        }
    }
}
