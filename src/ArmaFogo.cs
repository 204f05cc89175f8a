/*
 * Base for firearms that fire while the button is held and play shot effects on every client.
 * Update calls TentarAtacar on each frame the button is down. IniciarAtaque triggers the shot
 * animation and calls Atacar, which is empty here; subclasses override it to resolve the hit and
 * pass the result to IniciarEfeitos. IniciarEfeitos runs MostrarEfeitos locally when offline or as
 * an RPC to all clients. MostrarEfeitos draws the muzzle flash, tracer, casing and impact from
 * pools built by InitPools.
 */
using Photon.Pun;
using UnityEngine;
using EZObjectPools;

/// <summary>
/// Base class para armas de fogo. 
/// </summary>
public class ArmaFogo : Arma
{
    public GameObject hitParticle;
    public GameObject tracerParticle;
    public GameObject muzzleParticle;
    public GameObject capsulaObject;

    public Transform muzzlePoint;

    [Header("Arma Fogo")]
    public float alcance = 100f;

    [Header("Screen Shake")]
    public ScreenShake tiroScreenShake;

    [Header("Audio")]
    public float clipVolume = 1f;
    public int clipIdAtaque;
    public int clipIdHit;

    protected bool poolsInitiated = false;
    protected EZObjectPool impactEffectPool;
    protected EZObjectPool tracerEffectPool;
    protected EZObjectPool muzzleEffectPool;
    protected EZObjectPool capsulaPool;
    protected int mascaraAtiravel;
    protected string sFire1 = "Fire1";
    protected string sAxisFire1;

    protected override void Awake()
    {
        base.Awake();

        this.mascaraAtiravel = LayerMask.GetMask("Atiravel");

        this.InitPools();
    }

    protected virtual bool InitPools()
    {
        // When PlayerManager.Instance is missing, this returns false without building any pools.
        // MostrarEfeitos then retries on each call until it succeeds.
        if(PlayerManager.Instance == null) return false;

        // Each pool is created only if its prefab is assigned; MostrarEfeitos skips a missing one.
        if (this.hitParticle)
            this.impactEffectPool = EZObjectPool.CreateObjectPool(hitParticle, hitParticle.name, 20, true, true, true);
        if (this.tracerParticle)
            this.tracerEffectPool = EZObjectPool.CreateObjectPool(tracerParticle, tracerParticle.name, 20, true, true, true);
        if (this.muzzleParticle)
            this.muzzleEffectPool = EZObjectPool.CreateObjectPool(muzzleParticle, muzzleParticle.name, 20, true, true, true);

        if (this.capsulaObject)
            this.capsulaPool = EZObjectPool.CreateObjectPool(capsulaObject, capsulaObject.name, 40, false, true, true);

        poolsInitiated = true;
        return true;
    }

    private void Update()
    {        
        if(!GameManager.JogoPausado && this.photonView.IsMine && initiated)
        {
            timer += Time.deltaTime;

            Mirar();
            
            // Holding the button retries the attack on every frame, while OnAttack handles the
            // initial press.
            if (this.attackPressing)
            {
                this.TentarAtacar();
            }
        }
    }

    public override void OnAttack()
    {
        if(!initiated) return;
        
        this.TentarAtacar();
    }

    public override void OnAttackCanceled()
    {}

    public override void Atacar() { }

    public override void IniciarAtaque()
    {
        //Reseta a animaçao
        this.anim.SetTrigger("atirar");

        this.Atacar();
    }

    public override void FinalizarAtaque()
    {
        return;
    }   

    public override void Especial()
    {
        return;
    }

    /// <summary>
    /// Instancia o efeito de impacto e o tracer
    /// </summary>
    protected void IniciarEfeitos(int tipoAcerto, Vector3 ataqueDirection, Vector3 hitPoint, Vector3 hitNormal, float tracerDistance)
    {
        if (PhotonNetwork.OfflineMode)
        {
            MostrarEfeitos(tipoAcerto, ataqueDirection, hitPoint, hitNormal, tracerDistance);
        }
        else
        {
            photonView.RPC("MostrarEfeitos", RpcTarget.All, tipoAcerto, ataqueDirection, hitPoint, hitNormal, tracerDistance);
        }
        
    }

    [PunRPC]
    protected virtual void MostrarEfeitos(int tipoAcerto, Vector3 ataqueDirection, Vector3 hitPoint, Vector3 hitNormal, float tracerDistance)
    {
        // This reads as !initiated || (!poolsInitiated && !InitPools()). It exits when the weapon
        // is not initiated, or when the pools were never built and still cannot be built.
        if (!initiated || !poolsInitiated && !InitPools()) return;

        // The owner already set this trigger in IniciarAtaque, so only remote copies set it here.
        if(!photonView.IsMine)
        {
            anim.SetTrigger("atirar");
        }
        
        //Toca o sfx do tiro
        SoundManager.Instance.PlaySFXAt(clipIdAtaque, muzzlePoint.position, clipVolume, 1, 0.1f, 1, 1.5f);
        
        GameObject tracer = null;
        // tracer stays null when its pool is missing, and the check below handles that case.
        if (tracerEffectPool)
            tracerEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection), out tracer );
       
        //Criar um athendedor pro efeito de particula
        if (muzzleEffectPool)
            muzzleEffectPool.TryGetNextObject(muzzlePoint.position, Quaternion.LookRotation(ataqueDirection));

        //Criar o efeito da capsula
        if (capsulaPool)
        {
            capsulaPool.TryGetNextObject(this.transform.position, Quaternion.identity);
        }

        if (tracer != null)
        {
            // The tracer is sized to the tracerDistance the caller passed, such as the distance to
            // the hit.
            tracer.GetComponent<EffectTracer>().DoEffect(tracerDistance);
        }
        
        //Efeito de impacto
        if (tipoAcerto != 0)
        {
            if (impactEffectPool)
                impactEffectPool.TryGetNextObject(hitPoint, Quaternion.LookRotation(hitNormal));
            SoundManager.Instance.PlaySFXAt(this.clipIdHit, hitPoint, this.clipVolume, 1, 0.1f, 1, 2);
        }
            
    }

}
