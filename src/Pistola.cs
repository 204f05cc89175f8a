using UnityEngine;

public class Pistola : ArmaFogo
{
    private RaycastHit tiroHit;

    public override void Atacar()
    {
        // The flag only stays set for this synchronous call, so TrocarArma's check never sees it
        // true from a Pistola shot.
        estaAtacando = true;

        tiroScreenShake.ShakeOnce();

        // Se o raycast retornar uma colisão válida (para alvos na máscara do layer)
        if (Physics.Raycast(ataqueRay, out tiroHit, alcance, mascaraAtiravel))
        {
            if (tiroHit.collider.CompareTag("Inimigo")) // Acerta o inimigo
            {
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano(dano, tiroHit, identificador.IdJogador);
            }
            // Effect mode 1 draws the shot to the hit point. On a miss, mode 0 uses the full
            // range, and tiroHit holds no data from a hit.
            IniciarEfeitos(1, ataqueRay.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
        }
        else // Se não acertou nada válido
        {
            // Utiliza o alcance máximo com a direção do tiro só para renderizar a linha visual do projétil saindo até certo alcance
            IniciarEfeitos(0, ataqueRay.direction, tiroHit.point, tiroHit.normal, alcance);
        }

        estaAtacando = false;
    }
}
