/*
 * Runs a thrown gift bomb that counts down to Explodir, and in the last tempoPiscando seconds
 * swaps its material and loops a warning sound. Update drives the countdown and starts the
 * PiscarBomba coroutine once. The enable and disable hooks reuse the same object: OnDisable
 * restores the countdown state, and OnEnable either takes its launch velocity from network
 * instantiation data or, offline, relaunches itself with a random velocity.
 */
using Photon.Pun;
using UnityEngine;
using System.Collections;

public class BombaPresente : Explosivo
{
    [TooltipAttribute("Tempo ate que a bomba exploda depois de ativada")]
    public float tempoExplodir = 4f;
    public float tempoPiscando = 2f;
    public Material matPiscando;

    float timer = 0;
    bool jaExplodiu = false;
    bool piscando = false;

    MeshRenderer meshRenderer;
    Material matOriginal;

    AudioSource somExplosao;
    AudioClip clipVaiExplodir;

    [Header("Presente")]
    public float eixoHMin = -1;
    public float eixoHMax = 1;
    public float forcaMin = 100;
    public float forcaMax = 200;

    Rigidbody rigidbodyBomba;

    private bool enableInicial = true;

    float lastBounce = 0f;

    Vector3 defaultPosition;
    Quaternion defaultRotation;
    float defaultTempoPiscando;

    /// <summary>
    /// Caches the renderer's starting material so blinking and OnDisable can switch back to it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        somExplosao = GetComponent<AudioSource>();
        meshRenderer = GetComponent<MeshRenderer>();
        matOriginal = meshRenderer.material;
        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
        rigidbodyBomba = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (GameManager.JogoPausado)
            return;

        if (!jaExplodiu)
        {
            timer += Time.deltaTime;
            // Strictly greater, so with tempoExplodir 4 the bomb explodes on the first frame after
            // four seconds; jaExplodiu stops any second call.
            if (timer > tempoExplodir)
            {
                jaExplodiu = true;
                Explodir();
            }

            if (!piscando)
            {
                // With tempoExplodir 4 and tempoPiscando 2, blinking starts once the timer passes
                // 2 seconds.
                if (timer > tempoExplodir - tempoPiscando)
                {
                    piscando = true;
                    StartCoroutine(PiscarBomba());
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!jaExplodiu)
        {
            // Throttles the bounce sound to at most one every 0.2 seconds, and only while the bomb
            // is unexploded.
            if ((Time.time - lastBounce) >= 0.2f)
            {
                lastBounce = Time.time;
                SoundManager.Instance.PlaySFXAt(47, transform.position, 0.5f, 1, 0.1f, 1f, 1.5f);
            }
        }
    }

    IEnumerator PiscarBomba()
    {
        somExplosao.clip = clipVaiExplodir;
        somExplosao.loop = true;
        somExplosao.pitch = Random.Range(0.95f, 1.05f);
        somExplosao.Play();
        int i = 1;
        // Each phase lasts 0.02 + aux / i, so blinks speed up. With tempoPiscando 2, aux is 0.3:
        // the first lit and dark phases take 0.32 s each, the second 0.17 s each.
        float aux = tempoPiscando * 0.15f;
        while (tempoPiscando >= 0f)
        {
            meshRenderer.material = matPiscando;
            yield return new WaitForSeconds(0.02f + aux / i);
            meshRenderer.material = matOriginal;

            float espera = 0.02f + aux / i;
            yield return new WaitForSeconds(espera);
            // Only the dark phase is subtracted, and tempoPiscando itself is consumed, which is
            // why OnDisable restores it from defaultTempoPiscando.
            tempoPiscando -= espera;

            i++;
        }
        somExplosao.Stop();
    }

    void OnEnable()
    {
        // Online, the velocity comes from the first instantiation data entry, and the pooling
        // logic below is skipped.
        if(!PhotonNetwork.OfflineMode)
        {
            rigidbodyBomba.velocity = (Vector3)(GetComponent<PhotonView>().InstantiationData[0]);
            return;
        }

        if (!enableInicial)
        {
            transform.position += (defaultPosition);
            transform.rotation *= (defaultRotation);

            // Horizontal parts come from eixoHMin..eixoHMax and the vertical part is 2, all scaled
            // by one force value. For example, (0.5, 2, -1) times 150 gives (75, 300, -150).
            Vector3 vTranslado = new Vector3(Random.Range(eixoHMin, eixoHMax), 2.0f, Random.Range(eixoHMin, eixoHMax)) * Random.Range(forcaMin, forcaMax);
            rigidbodyBomba.velocity = vTranslado;
        }
        else
        {
            // The first enable only records the starting pose and blink time for later reuse.
            defaultPosition = transform.position;
            defaultRotation = transform.rotation;

            defaultTempoPiscando = tempoPiscando;

            enableInicial = false;
        }
    }

    void OnDisable()
    {
        // Resets only when the base Explosivo disables the bomb on explosion, so it can count down
        // again the next time it is enabled.
        if (desabilitarAoExplodir)
        {
            timer = 0f;
            jaExplodiu = false;
            piscando = false;

            tempoPiscando = defaultTempoPiscando;

            somExplosao.Stop();
            meshRenderer.material = matOriginal;
        }
    }
}
