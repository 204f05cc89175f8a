using EZObjectPools;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

// Classe de um tipo de magia que possui efeitos de explosão, possui um multiplicador de dano em área
// aplicado ao Explosivo do objeto.
public class MagiaExplosiva : Magia
{
    [Header("Explosivo")]
    public float multDanoExplosivo = 2;

    protected Explosivo explosivo;

    protected override void Awake()
    {
        base.Awake();
        explosivo = GetComponent<Explosivo>();
    }

    protected override void AposOnTriggerEnter(Collider other)
    {
        // Unlike Magia, this does not hide or destroy the object; removal is left to
        // Explosivo.Explodir and to the lifetime set in Start.
        if (atravessarInimigos && tocouEmInimigo)
        {
            tocouEmInimigo = false;
            SoundManager.Instance.PlaySFXAt(clipIdImpacto, transform.position, clipVolume, 1, 0.1f, 1, 2);
        }
        else
            explosivo.Explodir();
    }

    public override void SetDano(int dano, Transform autor, int idJogador)
    {
        base.SetDano(dano, autor, idJogador);
        // The area damage comes from the incoming dano, before Magia's multiplier is applied in
        // Start. Example: 40 × 2 = 80.
        explosivo.SetDano(Mathf.RoundToInt(dano * multDanoExplosivo), idJogador);
    }

}
