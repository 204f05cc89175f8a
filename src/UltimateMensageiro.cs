/*
 * Fires a salvo of bombs from above the player as an ultimate. The caller rolls a force and two
 * direction indices for each bomb. The same arrays reach every client through an RPC, or go
 * straight to the local method when offline. Each client then launches identical bombs from a
 * timed coroutine.
 */
using Photon.Pun;
using UnityEngine;

public class UltimateMensageiro : Ultimate
{
    [Header("Ultimate")]
    public GameObject bombaUltimate;
    public int totalBombas = 10;
    public float delayLancamento = 0.1f;
    public float forcaMinima, forcaMaxima;
    public Vector3 offsetInstancia = new Vector3(0, 1.5f, 0.8f);

    /// <summary>
    /// These are the sideways components picked for each bomb. Zero is not among them, so every
    /// bomb drifts on both horizontal axes.
    /// </summary>
    private float[] direcoes = new float[] { -1f, -0.5f, +0.5f, +1f };

    public override void UsarUltimate()
    {
        base.UsarUltimate();
        float[] randomForce = new float[totalBombas];
        int[] randomX = new int[totalBombas];
        int[] randomZ = new int[totalBombas];
        for(var i=0; i<totalBombas;i++)
        {
            randomForce[i] = Random.Range(forcaMinima, forcaMaxima);
            randomX[i] = Random.Range(0, direcoes.Length);
            randomZ[i] = Random.Range(0, direcoes.Length);
        }

        if (Photon.Pun.PhotonNetwork.OfflineMode)
            UsarUltimatePUN(randomForce, randomX, randomZ);
        else
            photonView.RPC("UsarUltimatePUN", RpcTarget.All, randomForce, randomX, randomZ);
    }

    [PunRPC]
    private void UsarUltimatePUN(float[] randomForce, int[] randomX, int[] randomZ)
    {
        SoundManager.Instance.PlaySFX(clipIdUltimate, 0.4f, 1f, 0);
        // Invincibility lasts 10 bombs × 0.1 s + 4 = 5 s.
        vidaJogador.FicarInvensivel(delayLancamento*totalBombas + 4f);
        StartCoroutine(LancarBombas(randomForce, randomX, randomZ));
        GameManager.Instance.UsouUltimate = true;
    }

    private System.Collections.IEnumerator LancarBombas(float[] randomForce, int[] randomX, int[] randomZ)
    {
        AtivarEfeitos(true);
        for (var i=0; i<totalBombas;i++)
        {
            var bomba = Instantiate(bombaUltimate, transform.position + offsetInstancia, Quaternion.identity);
            // The direction is two units of local up plus the sideways pick. For example, an
            // upright player with X=1 and Z=-0.5 gives (1,2,-0.5) before normalizing, so the
            // random force alone sets the strength.
            Vector3 direcao = transform.up + transform.up + new Vector3(direcoes[randomX[i]], 0f, direcoes[randomZ[i]]);
            bomba.GetComponent<Rigidbody>().AddForce(direcao.normalized * randomForce[i]);

            SoundManager.Instance.PlaySFXAt(46, transform.position, 1f,1f,0.1f, 1f, 1f);
            yield return new WaitForSeconds(delayLancamento);
        }
        AtivarEfeitos(false);
    }
}
