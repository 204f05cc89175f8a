/*
 * A damage zone that hurts enemies entering its trigger until duracao has passed, then turns its
 * collider off but stays in the scene. Damage and owner come from SetDano, and only the owner's
 * client applies them. The timer stops while the game is paused.
 */
using UnityEngine;
using static Utils;

[RequireComponent(typeof(Collider))]
public class Fenda : MonoBehaviour
{
    public int dano;
    public float duracao;
    public int clipIdFenda = -1;
    private float timer;
    private bool desativado;

    protected int idJogador;

    private void Update()
    {
        if (GameManager.JogoPausado) { return; }
        timer += Time.deltaTime;
        // desativado makes the collider switch-off run only once.
        if (!desativado && timer > duracao)
        {
            Desativar();
        }
    }

    private void Start()
    {
        SoundManager.Instance.PlaySFXAt(clipIdFenda, transform.position, 1f, 1f, 0.1f, 1f, 1.5f);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Every client runs this trigger, but only the one that owns idJogador applies damage.
        if (!IdentificadorPlayer.IsMine(idJogador))
        {
            return;
        }
        if (other.CompareTag("Inimigo"))
        {
            other.GetComponent<VidaInimigo>().LevarDano(dano, idJogador);
        }
    }

    private void Desativar()
    {
        desativado = true;
        GetComponent<Collider>().enabled = false;
    }

    public virtual void SetDano(int dano, int idJogador)
    {
        this.dano = dano;
        this.idJogador = idJogador;
    }
}
