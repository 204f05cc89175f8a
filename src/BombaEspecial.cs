/*
 * Applies the same fuse, blink and collision rules as Bomba, but as a plain component that calls
 * Explodir on the referenced explosivo instead of exploding itself. While the game is not paused,
 * Update counts timer up, triggers the explosion once timer passes tempoExplodir and starts
 * PiscarBomba in the last tempoPiscando seconds. A collision with anything not tagged Player
 * either explodes the bomb at once or jumps timer to the blink phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Bomba que institancia um objeto explosivo instanciavel.
/// </summary>
public class BombaEspecial : MonoBehaviour
{
    [Tooltip("Tempo ate que a bomba exploda depois de ativada")]
    public Explosivo explosivo;
    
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

    void Awake()
    {
        somExplosao = this.GetComponent<AudioSource>();
        meshRenderer = this.GetComponent<MeshRenderer>();
        matOriginal = meshRenderer.material;
        clipVaiExplodir = SoundManager.Instance.GetSFXClip(28);
    }

    private void Start()
    {
        if(!efeitoScale) return;

        float initialScale = this.transform.lossyScale.x;
        
        Sequence s = DOTween.Sequence();
        s.Append(this.transform.DOScale(initialScale * 1.3f, 0.4f));
        s.Append(this.transform.DOScale(initialScale, 0.4f));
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
                // jaExplodiu is set first, so later frames and collisions never trigger a second
                // explosion.
                jaExplodiu = true;
                explosivo.Explodir();
            }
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
                explosivo.Explodir();
            }
            else if(timer < tempoExplodir - tempoPiscando)
            {
                timer = tempoExplodir - tempoPiscando;
            }


            // Bounce sounds play only when collisions do not explode the bomb, and at most one
            // every 0.2 s.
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
        // aux is fixed from the starting tempoPiscando, so the later waits depend only on i.
        float aux = tempoPiscando * 0.15f;
        while(tempoPiscando >= 0)
        {
            meshRenderer.material = matPiscando;
            yield return new WaitForSeconds(0.02f + aux/i);
            meshRenderer.material = matOriginal;
            float espera = 0.02f+aux/i;
            yield return new WaitForSeconds(espera);

            // The loop ends once tempoPiscando drops below zero, and the warning sound then stops.
            tempoPiscando -= espera;
            i++;
        }
        somExplosao.Stop();
    }
}
