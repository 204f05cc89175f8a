using UnityEngine;
using EZObjectPools;
using Photon.Pun;
using static Utils;

public class Explosivo : MonoBehaviour
{
    public GameObject efeitoExplosao;
    public int danoExplosao = 50;
    public float alcanceExplosao = 5f;
    public bool afetarInimigo = false;
    public bool afetarPlayer = false;
    public bool autoDestruicao;
    public bool usarRotacaoParticula = false;
    public bool desabilitarAoExplodir = false;

    [Header("Audio")]
    public int clipIdExplosao = 22;
    public float minDistance = 4f;

    [Header("Screen Shake")]
    public ScreenShake screenShake;


    protected int idJogador = Score.TODOS;

    private int mascaraAtiravel;
    private EZObjectPool efeitoExplosaoPool;

    protected virtual void Awake()
    {
        if (!afetarPlayer)
        {
            // Players are in the overlap mask only when afetarPlayer is on.
            mascaraAtiravel = LayerMask.GetMask("Atiravel");
        }
        else
        {
            mascaraAtiravel = LayerMask.GetMask("Atiravel") | LayerMask.GetMask("Jogador");
        }
        if (efeitoExplosao != null) { efeitoExplosaoPool = EZObjectPool.CreateObjectPool(efeitoExplosao, efeitoExplosao.name, 10, true, true, true); }
    }

    [PunRPC]
    public void Explodir()
    {
        screenShake.ShakeOnce();
        SoundManager.Instance.PlaySFXAt(clipIdExplosao, transform.position, 1f, 1f, 0.1f, 1f, minDistance);

        Quaternion rotacao = transform.rotation;
        if (usarRotacaoParticula)
        {
            // usarRotacaoParticula keeps the prefab's own rotation instead of this object's.
            rotacao = efeitoExplosao.transform.rotation;
        }
        efeitoExplosaoPool.TryGetNextObject(transform.position, rotacao, out GameObject explode);
        OnExplosao(explode);

        // AplicarEfeito later skips the trigger colliders in this set.
        Collider[] colisores = Physics.OverlapSphere(transform.position, alcanceExplosao, mascaraAtiravel);
        AplicarEfeito(colisores);

        if (autoDestruicao) { Destroy(gameObject); }
        else if (desabilitarAoExplodir) { gameObject.SetActive(false); }
    }

    protected virtual void AplicarEfeito(Collider[] colisores)
    {
        // Damage runs only on the client that owns idJogador, while the sound, shake and effect
        // play everywhere.
        if (!IdentificadorPlayer.IsMine(idJogador))
        {
            return;
        }

        foreach (Collider c in colisores)
        {
            // An enemy with several non-trigger colliders in range takes damage once for each of
            // them.
            if (afetarInimigo && c.CompareTag("Inimigo") && !c.isTrigger)
            {
                c.GetComponent<VidaInimigo>().LevarDano(danoExplosao, idJogador);
            }
            else if (afetarPlayer && c.CompareTag("Player") && !c.isTrigger)
            {
                c.GetComponent<VidaJogador>().LevarDano(danoExplosao);
            }
        }
    }

    public virtual void SetDano(int danoExplosao, int idJogador)
    {
        this.danoExplosao = danoExplosao;
        this.idJogador = idJogador;
    }

    public void SetIdJogador(int idJogador)
    {
        this.idJogador = idJogador;
    }

    protected virtual void OnExplosao(GameObject explosao) { }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.2f);
        Gizmos.DrawSphere(transform.position, alcanceExplosao);
    }
}
