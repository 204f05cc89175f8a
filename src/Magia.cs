/*
 * Scales the projectile's damage by multiplicadorDano once in Start. On each impact it plays a
 * sound, then either lets a piercing spell continue or ends the spell. The base trigger calls
 * AplicarEfeitoInimigo before AposOnTriggerEnter, so tocouEmInimigo tells the second call whether
 * this contact was an enemy.
 */
using EZObjectPools;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

// Classe que representa uma magia, possui um dano e velocidade que são aplicados ao projétil gerado.
[RequireComponent(typeof(Rigidbody), typeof(SphereCollider))]
public class Magia : Projetil
{
    [Header("Magia")]
    public bool atravessarInimigos = true;
    protected bool tocouEmInimigo = false;
    public float multiplicadorDano = 1;

    [Header("Audio")]
    public float pitchImpacto = 1;

    protected override void Start()
    {
        base.Start();
        // Example: dano 50 with multiplicadorDano 1.5 becomes 75.
        dano = Mathf.RoundToInt(dano * multiplicadorDano);
    }

    protected override void AplicarEfeitoInimigo(Collider other)
    {
        base.AplicarEfeitoInimigo(other);
        tocouEmInimigo = true;
    }

    protected override void AposOnTriggerEnter(Collider other)
    {
        SoundManager.Instance.PlaySFXAt(clipIdImpacto, transform.position, clipVolume, pitchImpacto, 0.1f, 1f, 2f);
        if (atravessarInimigos && tocouEmInimigo)
        {
            // The flag is cleared, so a later non-enemy contact takes the else branch and ends the
            // spell.
            tocouEmInimigo = false;
        }
        else
        {
            col.enabled = false;
            // Moving the spell to y -50 hides it for the two seconds before Destroy removes it.
            rig.MovePosition(new Vector3(0, -50, 0)); // Só esconde ela
            Destroy(gameObject, 2f);

            hitShake.ShakeOnce();
        }
    }
}
