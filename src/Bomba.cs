/*
 * Runs a fuse for an explosive. While the game is not paused, Update counts timer up and calls the
 * inherited Explodir once it passes tempoExplodir. When timer enters the last tempoPiscando
 * seconds, it starts the PiscarBomba blink and warning sound. Hitting anything not tagged Player
 * either explodes the bomb at once or, with explodirAoColidir off, shortens the fuse to the blink
 * phase. jaExplodiu limits every path to a single explosion. When desabilitarAoExplodir is set,
 * OnDisable resets the state for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Bomba : Explosivo
{
    [Header("Bomba")]
    [Tooltip("Tempo ate que a bomba exploda depois de ativada")]
    public float tempoExplodir = 4f;
    public Material matPiscando;
    public bool explodirAoColidir = true;
    public bool efeitoScale = false;
    public float tempoPiscando = 2f;

    private float timer = 0f;
    private bool jaExplodiu = false;
    private bool piscando = false;

    private MeshRenderer meshRenderer;
    private Material matOriginal;

    private AudioSource somExplosao;
    private AudioClip clipVaiExplodir;

    private float lastBounce;
    private float defaultTempoPiscando;

    protected override void Awake()
    {
        base.Awake();
        somExplosao = this.GetComponent<AudioSource>();
        meshRenderer = this.GetComponent<MeshRenderer>();
        matOriginal = meshRenderer.material;
        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
        // This is kept so that OnDisable can restore tempoPiscando, which PiscarBomba counts down.
        defaultTempoPiscando = tempoPiscando;
    }

    private void Start()
    {
        if(!efeitoScale) return;

        float initialScale = this.transform.lossyScale.x;
        
        Sequence s = DOTween.Sequence();
        s.Append(this.transform.DOScale(initialScale * 1.3f, 0.4f));
        s.Append(this.transform.DOScale(initialScale, 0.4f));
        // Pulses between 1.3 times the starting scale and the starting scale, taking 0.4 s each
        // way and looping forever.
        s.SetLoops(-1);
        s.Play();
    }

    private void Update()
    {
        if(GameManager.JogoPausado) return;
        
        if(!jaExplodiu)
        {
            timer += Time.deltaTime;

            if(timer > tempoExplodir)
            {
                jaExplodiu = true;
                Explodir();
            }
            // With the defaults, blinking starts when timer passes 4 - 2 = 2 s.
            if(!piscando && timer > tempoExplodir - tempoPiscando)
            {
                piscando = true;
                StartCoroutine(PiscarBomba());
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(!collision.transform.CompareTag("Player") && !jaExplodiu)
        {
            if (explodirAoColidir)
            {
                jaExplodiu = true;
                Explodir();
            }
            else if(timer < tempoExplodir - tempoPiscando)
            {
                // Jumping timer to the start of the blink phase leaves tempoPiscando seconds until
                // the explosion, which is 2 s by default.
                timer = tempoExplodir - tempoPiscando;
            }


            // Bounce sounds are limited to one every 0.2 s.
            if(!explodirAoColidir && Time.time - lastBounce >= 0.2f)
            {
                lastBounce = Time.time;

                int clipDrop = 47;
                SoundManager.Instance.PlaySFXAt(clipDrop, this.transform.position, 0.5f, 1, 0.1f, 1, 1.5f);
            }
        }
    }

    private IEnumerator PiscarBomba()
    {
        somExplosao.clip = clipVaiExplodir;
        somExplosao.loop = true;
        somExplosao.pitch = Random.Range(0.95f, 1.05f);
        somExplosao.Play();

        int i = 1;
        float aux = tempoPiscando * 0.15f;
        while(tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando;
            // The waits shrink as i grows. With tempoPiscando at 2, aux is 0.3, so each half-cycle
            // lasts 0.32 s, then 0.17 s, then 0.12 s.
            yield return new WaitForSeconds(0.02f + aux/i);
            meshRenderer.material = matOriginal;
            float espera = 0.02f+aux/i;
            yield return new WaitForSeconds(espera);

            // Only the second wait is subtracted, so blinking lasts roughly twice tempoPiscando;
            // OnDisable restores the value for the next use.
            tempoPiscando -= espera;
            i++;
        }
        somExplosao.Stop();
    }

    private void OnDisable()
    {
        if(desabilitarAoExplodir)
        {
            timer = 0;
            jaExplodiu = false;
            piscando = false;
            tempoPiscando = defaultTempoPiscando;
            somExplosao.Stop();
            meshRenderer.material = matOriginal;
        }
    }
}
