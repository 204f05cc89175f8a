using UnityEngine;

public class TriShotgun : ArmaFogo
{
    [Header("TriShotgun")]
    public Transform pontaArma2;
    public Transform pontaArma3;

    private Ray tiroShotgun;
    private RaycastHit tiroHit;

    // Ataca disparando um tiro de shotgun
    public override void Atacar()
    {
        estaAtacando = true;

        tiroScreenShake.ShakeOnce();

        // 3 disparos com angulos diferentes
        Atirar(Quaternion.identity, transform.position);
        // The side pellets are yawed ±10° around world up and start at their own muzzles. The
        // center pellet starts from this transform.
        Atirar(Quaternion.AngleAxis(-10, new Vector3(0, 1, 0)), pontaArma2.position);
        Atirar(Quaternion.AngleAxis(10, new Vector3(0, 1, 0)), pontaArma3.position);


        estaAtacando = false;
    }

    // Realiza o disparo de um tiro de shotgun
    private void Atirar(Quaternion offsetAngulo, Vector3 origem)
    {

        // Copia o objeto ray da ataqueRay
        tiroShotgun = ataqueRay;

        // Troca a direção do ray pra refletir o angulo do offsetAngulo
        tiroShotgun.origin = origem;
        tiroShotgun.direction = offsetAngulo * ataqueRay.direction;

        if (Physics.Raycast(tiroShotgun, out tiroHit, alcance, mascaraAtiravel))
        {
            if (tiroHit.collider.CompareTag("Inimigo"))
            {
                // Each pellet deals full damage, so hitting one enemy with all three deals 3×
                // dano.
                tiroHit.collider.GetComponent<VidaInimigo>().LevarDano(dano, tiroHit, identificador.IdJogador);
            }
            IniciarEfeitos(1, tiroShotgun.direction, tiroHit.point, tiroHit.normal, tiroHit.distance);
        }
        else
        {
            // Utiliza o alcance máximo com a direção do tiro só para renderizar a linha visual do projétil saindo até certo alcance
            IniciarEfeitos(0, tiroShotgun.direction, tiroHit.point, tiroHit.normal, alcance);
        }
    }
}
