/*
 * Acts as a timed bomb that becomes the chase target for enemies in Start. Update counts unpaused
 * time. It starts the flashing and ticking coroutine tempoPiscando seconds before tempoExplodir,
 * then explodes once past tempoExplodir and clears the chase target. OnDestroy cancels the chase
 * only if that explosion never happened. Bounce sounds are throttled separately in
 * OnCollisionEnter.
 */
using UnityEngine;

public class Pipoca : Explosivo
{
    [Tooltip("Tempo ate que a bomba exploda depois de ativada")]
    public float tempoExplodir = 6;
    public float tempoPiscando = 2;

    public Material matPiscando;

    private float timer = 0;
    private bool jaExplodiu = false;
    private bool piscando = false;


    private MeshRenderer meshRenderer;
    private Material matOriginal;
    private AudioSource somExplosao;
    private AudioClip clipVaiExplodir;
    private float lastBounce;

    protected override void Awake()
    {
        base.Awake();

        somExplosao = GetComponent<AudioSource>();
        meshRenderer = GetComponent<MeshRenderer>();
        matOriginal = meshRenderer.material;

        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
    }

    void Start()
    {

        InimigoManager.Instance.SetPerseguindo(transform);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer only advances below this line, so paused time never counts toward the fuse.
        if (GameManager.JogoPausado) return;

        if (!jaExplodiu) // Conta o tempo ate explodir
        {
            timer += Time.deltaTime;

            // Explode
            if (timer > tempoExplodir)
            {
                jaExplodiu = true;
                InimigoManager.Instance.SetPerseguindo(null);
                Explodir();
            }

            // Efeito de piscar e fazer tic-tac
            if (!piscando && timer > tempoExplodir - tempoPiscando)
            {
                // Toca som de tic-tac
                piscando = true;
                StartCoroutine(PiscarBomba());
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Contacts with players are ignored, and at most one bounce sound plays every 0.2 seconds.
        if (!collision.transform.CompareTag("Player") && !jaExplodiu && Time.time - lastBounce >= 0.2f)
        {
            lastBounce = Time.time;
            SoundManager.Instance.PlaySFXAt(47, transform.position, 0.5f, 1, 0.1f, 1, 1.5f);

        }
    }


    // Efeito de piscar
    System.Collections.IEnumerator PiscarBomba()
    {
        somExplosao.clip = clipVaiExplodir;
        somExplosao.loop = true;
        somExplosao.pitch = Random.Range(0.95f, 1.05f);
        somExplosao.Play();
        int i = 1;
        // The waits shrink as i grows, so the flashes speed up. Example with tempoPiscando 2: aux
        // is 0.3, and the first cycle waits 0.32 twice, leaving 1.68; the second waits 0.17 twice.
        // The loop counts down the field tempoPiscando itself.
        float aux = tempoPiscando * 0.15f;
        while (tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando; // Troca o material temporariamente pra um vermelho
            yield return new WaitForSeconds(0.02f + aux / i);
            meshRenderer.material = matOriginal;

            float espera = 0.02f + aux / i;
            yield return new WaitForSeconds(espera);
            tempoPiscando -= espera;
            i++;
        }
        // Stops the looped ticking clip once the countdown loop ends.
        somExplosao.Stop();
        yield break;
    }

    private void OnDestroy()
    {
        // Explosion is the only other place the chase target is cleared, so this covers
        // destruction before the fuse runs out.
        if (!jaExplodiu)
            InimigoManager.Instance.CancelarPerseguir();
    }
}
