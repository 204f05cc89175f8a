/*
 * Base projectile launched along its forward axis in Start, with a lifetime limit. OnTriggerEnter
 * skips its author and same-side targets, applies the effect to the opposing side with a screen
 * shake, and spawns a pooled hit particle. It then hands off to AposOnTriggerEnter, which
 * subclasses override to decide whether the projectile survives. Damage is dealt only when
 * IdentificadorPlayer.IsMine(idJogador) holds. SetDano supplies damage, author and owner. When
 * delayDestruicao is set, a hit turns it into a solid falling body whose bounces make sounds.
 */
using EZObjectPools;
using UnityEngine;

public class Projetil : MonoBehaviour
{
    public GameObject hitParticle;

    public float velocidade = 20;
    public int dano = 50;

    public enum Alvo
    {
        Jogador,
        Inimigo
    }

    public Alvo alvo;

    [Tooltip("Se nao colidir com nada, permanecer no maximo por")]
    public float permanenciaMaxima = 7;

    [Tooltip("Apos colisao, destruir em")]
    public float delayDestruicao = 0;

    [Header("Audio")]
    public int clipIdImpacto = -1;
    public int clipIdBounce = -1;
    public float clipVolume = 1f;

    protected Rigidbody rig;
    protected Collider col;

    [Header("Screen Shake")]
    public ScreenShake hitShake;
    /// <summary>
    /// Stays -2 until SetDano assigns the owning player.
    /// </summary>
    protected int idJogador = -2;


    protected Transform autor;
    private EZObjectPool poolHitParticle;

    private float lastBounce;

    protected virtual void Awake()
    {
        rig = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();

        if (hitParticle != null)
            poolHitParticle = EZObjectPool.CreateObjectPool(hitParticle, hitParticle.name, 10, true, true, true);
    }

    protected virtual void Start()
    {
        rig.velocity = transform.forward * velocidade;

        // Se nao colidir com nada ainda, apos um determinado tempo destrua
        if (permanenciaMaxima > 0)
            Destroy(gameObject, permanenciaMaxima);
    }


    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.transform == autor) return;
        // O projétil dos inimigos não colidem em si mesmos nem nos outros inimigos
        if (alvo == Alvo.Jogador && other.CompareTag("Inimigo")) return;

        // O projétil do player não colide em si mesmo nem nos outros players
        if (alvo == Alvo.Inimigo && other.CompareTag("Player")) return;

        // Contacts that match neither branch, such as walls, skip the effect but still spawn the
        // particle and reach AposOnTriggerEnter.
        if (alvo == Alvo.Inimigo && other.CompareTag("Inimigo"))
        {
            AplicarEfeitoInimigo(other);
            hitShake.ShakeOnce();
        }
        else if (alvo == Alvo.Jogador && other.CompareTag("Player"))
        {
            AplicarEfeitoJogador(other);
            hitShake.ShakeOnce();
        }



        if (hitParticle != null)
            poolHitParticle.TryGetNextObject(transform.position, transform.rotation);

        AposOnTriggerEnter(other);
    }

    // Aplica o efeito no inimigo
    protected virtual void AplicarEfeitoInimigo(Collider other)
    {
        // Only the client whose player owns the projectile applies damage, so one hit is counted
        // once.
        if (IdentificadorPlayer.IsMine(idJogador))
            other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
    }

    // Aplica o efeito no player
    protected virtual void AplicarEfeitoJogador(Collider other)
    {
        if (IdentificadorPlayer.IsMine(idJogador))
            other.GetComponent<VidaJogador>().LevarDano(dano);
    }

    protected virtual void AposOnTriggerEnter(Collider other)
    {
        SoundManager.Instance.PlaySFXAt(clipIdImpacto, transform.position, clipVolume, 1, 0.1f, 1f, 2f);
        if (delayDestruicao > 0)
        {
            // Once it is no longer a trigger, later contacts arrive as collisions in
            // OnCollisionEnter. Damage is halved with integer division, so 75 becomes 37.
            col.isTrigger = false;
            rig.useGravity = true;
            dano /= 2;
            Destroy(gameObject, delayDestruicao);

            // Backdating by 0.2 seconds against the 0.4 second gap lets the first bounce sound
            // play 0.2 seconds after the hit.
            lastBounce = Time.time - 0.2f;

        }
        else
        {
            Destroy(gameObject);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // While still a trigger, the projectile has not hit anything yet, so no bounce sound
        // plays.
        if(col.isTrigger)
        {
            return;
        }
        if(clipIdBounce != -1 && Time.time - lastBounce >= 0.4f)
        {
            lastBounce = Time.time;
            SoundManager.Instance.PlaySFXAt(clipIdBounce, transform.position, 0.7f, 1f, 0.1f, 1f, 1f);

        }
    }

    public virtual void SetDano(int dano, Transform autor, int idJogador)
    {
        this.dano = dano;
        this.autor = autor;
        this.idJogador = idJogador;
    }
}
