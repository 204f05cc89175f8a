/*
 * Fires a hitscan bolt that leaves an explosive dart where it lands. A hit on an enemy deals 20
 * percent of dano directly. The dart is then spawned at the hit point, facing along the surface
 * normal, given the full dano and parented to the struck collider so that it moves with it.
 */
using Photon.Pun;
using UnityEngine;

public class Besta : ArmaFogo
{
    [Tooltip("Dardo que sera lancado. Precisa ser do tipo 'Explosivo'")]
    public GameObject dardo;
    
    private RaycastHit tiroHit;

    public override void Atacar ()
    {
        //Show visual info baseado no resultado do ataque

        this.estaAtacando = true;

        this.tiroScreenShake.ShakeOnce();

        if(Physics.Raycast(ataqueRay, out tiroHit, this.alcance, mascaraAtiravel))
        {
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                // The int cast truncates the result: dano 37 gives 7.4, so the enemy takes 7
                // damage.
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano((int)(this.dano * 0.2f), tiroHit, this.identificador.IdJogador);
            }

            IniciarEfeitos(1, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
            GameObject dart;
            if(PhotonNetwork.OfflineMode)
            {
                dart = Instantiate(dardo, tiroHit.point, Quaternion.LookRotation(tiroHit.normal));
            }
            else
            {
                // When online, the dart is a networked object spawned by prefab name, and it
                // carries the player id as instantiation data.
                dart = PhotonNetwork.Instantiate(dardo.name, tiroHit.point, Quaternion.LookRotation(tiroHit.normal), 0, new object[] { identificador.IdJogador });
            }
            dart.GetComponent<Explosivo>().SetDano(dano, identificador.IdJogador);
            dart.transform.SetParent(tiroHit.collider.gameObject.transform);
        }
        else
        {
            IniciarEfeitos(0, ataqueRay.direction, tiroHit.point, tiroHit.normal, this.alcance);
        }

        this.estaAtacando = false;
    }
}
