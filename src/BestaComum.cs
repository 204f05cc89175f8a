/*
 * Fires a plain hitscan bolt with no animation step. IniciarAtaque calls Atacar directly; Atacar
 * raycasts along ataqueRay, damages any enemy it hits and passes the outcome to IniciarEfeitos.
 * The outcome is graded 2 for an enemy, 1 for another surface and 0 for a miss. The MostrarEfeitos
 * override does not trigger the shot animation on remote clients. OnEnable and OnDisable switch
 * the segurandoArmaDistancia animator flag on and off.
 */
using Photon.Pun;
using UnityEngine;

public class BestaComum : ArmaFogo
{
    private RaycastHit tiroHit;

    public override void IniciarAtaque()
    {
        // Going straight to Atacar skips the "atirar" trigger that the base IniciarAtaque sets.
        Atacar();
    }

    public override void Atacar()
    {
        //Show visual info baseado no resultado do ataque
        this.estaAtacando = true;

        this.tiroScreenShake.ShakeOnce();

        if(Physics.Raycast(ataqueRay, out tiroHit, this.alcance, mascaraAtiravel))
        {
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                // Unlike Besta, this weapon deals the full dano to the enemy.
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano(this.dano, tiroHit, this.identificador.IdJogador);
                IniciarEfeitos(2, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
            }
            else
            {
                IniciarEfeitos(1, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
            }
        }
        else
        {
            // On a miss, the tracer runs the full alcance.
            IniciarEfeitos(0, ataqueRay.direction, tiroHit.point, tiroHit.normal, this.alcance);
        }

        this.estaAtacando = false;

    }

    [PunRPC]
    protected override void MostrarEfeitos(int tipoAcerto, Vector3 ataqueDirection, Vector3 hitPoint, Vector3 hitNormal, float tracerDistance)
    {
        if (!initiated || !poolsInitiated && !InitPools()) return;

        //Toca o sfx do tiro
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, muzzlePoint.position, clipVolume, 1, 0.1f, 1, 1);
        
        GameObject tracer;
        tracerEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection), out tracer );
        
        //Criar um athendedor pro efeito de particula
        muzzleEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection));

        if (tracer != null)
        {
            tracer.GetComponent<EffectTracer>().DoEffect(tracerDistance);
        }
        
        //Efeito de impacto
        if (tipoAcerto != 0)
        {
            impactEffectPool.TryGetNextObject(hitPoint, Quaternion.LookRotation(hitNormal));
    
            // Casings and a fixed sound play at the impact point only when a surface other than an
            // enemy is hit. Enemy hits play clipIdHit instead.
            if (tipoAcerto == 1)
            {
                //Efeito e som de Capsula caindo
                capsulaPool.TryGetNextObject(hitPoint, Quaternion.LookRotation(ataqueDirection));
                SoundManager.Instance.PlaySFXAt(53, hitPoint, this.clipVolume, 1, 0.1f, 1, 1.5f);
            }
            else
            {
                //Efeito e som de Balas batendo na parede
                SoundManager.Instance.PlaySFXAt(clipIdHit, hitPoint, this.clipVolume, 1, 0.1f, 1, 1.5f);
            }
            
        };
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if(anim)
        {
            anim.SetBool("segurandoArmaDistancia", true);
        }
        // Here ResetarAtaqueOnEnter is cleared only when offline, whereas ArmaProjetil clears it
        // whenever the manager exists.
        if(PhotonNetwork.OfflineMode && InimigoManager.Instance != null)
        {
            InimigoManager.Instance.ResetarAtaqueOnEnter = false;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if(anim)
        {
            anim.SetBool("segurandoArmaDistancia", false);
        }
    }
}
