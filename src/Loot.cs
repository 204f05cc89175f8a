using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class Loot : MonoBehaviour {
    public float tempoPickup = 5f;
    public int pontos = 10;
    public bool sumirAposTempo = true;
    public MeshRenderer meshRenderer;
    public string nomeTextoLoot;

    [Header ("Audio")]
    public int clipIdColeta;
    public float clipVolume = 1f;

    private float timer;
    private bool jaPegou;
    private bool imaAtivado;
    private Transform destinoIma;
    private Vector3 offsetIma = new Vector3 (0, 1f, 0);
    private bool piscando;
    /// <summary>
    /// Blinking starts this many seconds before expiry and the coroutine consumes this value, so
    /// OnEnable restores it on reuse.
    /// </summary>
    private float tempoPiscando = 5f;
    private bool enableInicial = true;
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;

    public virtual void ColetarLoot (GameObject jogador)
    {
        int idJogador = jogador.GetComponent<IdentificadorPlayer> ().IdJogador;
        Score.Instance.AddScore (pontos, idJogador, true);
    }

    private void Update ()
    {
        if (GameManager.JogoPausado)
        {
            return;
        }
        if (imaAtivado)
        {
            // Attracted loot eases toward a point one unit above the magnet and does not expire
            // while attracted.
            transform.position = Vector3.Lerp (transform.position, destinoIma.position + offsetIma, 7 * Time.deltaTime);
        }
        else if (sumirAposTempo)
        {
            timer += Time.deltaTime;
            if (timer >= tempoPickup) //Ja passou o tempo -> desativa o loot
            {
                DesativarLoot ();
            }
            else if (!piscando && timer >= tempoPickup - tempoPiscando)
            {
                piscando = true;
                StartCoroutine (PiscarLoot ());
            }
        }
    }

    private void OnTriggerEnter (Collider other)
    {
        // jaPegou prevents a second collection from another collider before deactivation.
        if (other.CompareTag ("Player") && !jaPegou)
        {
            SoundManager.Instance.PlaySFXAt (clipIdColeta, transform.position, clipVolume, 1f, 0.1f, 1f, 4f);
            jaPegou = true;
            // Stops the magnet pull so nothing moves the loot after collection.
            imaAtivado = false;
            ColetarLoot (other.gameObject);
            if (!string.IsNullOrEmpty (nomeTextoLoot))
            {
                LootManager.Instance.ShowTextLoot (nomeTextoLoot, transform.position, Quaternion.identity);
            }

            DesativarLoot ();

        }
        else if (other.CompareTag ("Ima") && !jaPegou)
        {
            imaAtivado = true;
            destinoIma = other.gameObject.transform;
        }
    }

    IEnumerator PiscarLoot ()
    {
        int i = 1;
        while (tempoPiscando >= 0)
        {
            //Esconder
            meshRenderer.enabled = false;
            // Intervals shrink with i: 0.56s, then 0.31s, 0.23s, so the blinking speeds up.
            yield return new WaitForSeconds (0.06f + 0.5f / i);
            //Mostrar
            meshRenderer.enabled = true;
            float espera = 0.06f + 0.5f / i;
            yield return new WaitForSeconds (espera);
            // Only the visible half counts against tempoPiscando, so blinking lasts longer than
            // its nominal time.
            tempoPiscando -= espera;
            i += 1;
        }
    }

    private void DesativarLoot ()
    {
        // Offline the object is only disabled so it can be reused; online it is destroyed.
        if (PhotonNetwork.OfflineMode)
        {
            gameObject.SetActive (false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable ()
    {
        // Loot that never expires skips the pooling reset, but can be collected again.
        if (!sumirAposTempo)
        {
            jaPegou = false;
            return;
        }

        //Primeiro Enable: esse script está no prefab e em toda instanciacao é reativado
        //Gravar posicao e rotacao do objeto do modelo. Essa e a posicao inicial antes de ser movido para a subida
        //Gravar rotacao para que o looting sempre acompanhe a rotacao do inimigo
        if (enableInicial)
        {
            // The first enable records the prefab pose; later enables reset state for a reused
            // instance.
            enableInicial = false;

            defaultPosition = transform.position;
            defaultRotation = transform.rotation;
        }
        else //Retorna a posicao e rotacao ao padrao para a reativacao do loot
        {
            timer = 0f;
            jaPegou = false;
            imaAtivado = false;
            piscando = false;
            tempoPiscando = 5f;
            meshRenderer.enabled = true;
            // Adds the stored position and multiplies the stored rotation onto the current pose
            // rather than replacing it.
            transform.position += defaultPosition;
            transform.rotation *= defaultRotation;
        }
    }
}
