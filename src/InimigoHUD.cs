/*
 * Speech bubble shown over an enemy for defeat, victory and revive lines, taken from a pool whose
 * parent is remembered in Awake. Each SetFala method picks a random localization key; null entries
 * keep the bubble hidden. MostrarDialogo translates the key, scales the bubble in and schedules
 * DesabilitarDialogo after the duration. Offline a revive bubble is parented to the enemy; online
 * it copies the enemy's position each frame and is interrupted once the enemy is gone.
 * DesabilitarDialogo scales out, then Desabilitar hides the object and returns it to the pool
 * parent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InimigoHUD : MonoBehaviour
{
    public GameObject balaoDialogo;
    public Text textoDialogo;
    public AnimationCurve curvaPopIn;
    public float duracaoDerrota = 0.6f;
    public float duracaoVitoria = 2f;
    public float duracaoRevivido = 2f;
    /// <summary>
    /// Nine of twelve entries are null, so a defeat shows a line about one time in four.
    /// </summary>
    private string[] falasDerrota = {
        "PIGEON_DEATH_01", "PIGEON_DEATH_02", "PIGEON_DEATH_03",
        null, null, null, null, null, null, null, null, null
    };
    /// <summary>
    /// Three keys in eight entries, so a victory line shows 37.5% of the time.
    /// </summary>
    private string[] falasVitoria = {
        "PIGEON_WIN_01", "PIGEON_WIN_02", "PIGEON_WIN_03",
        null, null, null, null, null
    };

    /// <summary>
    /// Half the entries are null, so a revived enemy speaks half the time.
    /// </summary>
    private string[] falasRevivido = { "PIGEON_REVIVE_01", "PIGEON_REVIVE_02",
     "PIGEON_REVIVE_03", "PIGEON_REVIVE_04", "PIGEON_REVIVE_05", null, null, null, null, null };

    private bool atualizarRotacao;
    private string falaAtual;
    private bool mostrandoDialogo;

    /// <summary>
    /// Invoke and CancelInvoke look the method up by this string, so it has to match the method
    /// name exactly.
    /// </summary>
    private const string metodoDesabilitar = "DesabilitarDialogo";

    private Transform poolTransform;
    private Vector3 scaleDesabilitado = Vector3.zero;

    private bool atualizarPosicao;
    private Transform inimigo;
    private Vector3 offset;


    private void Awake()
    {
        // Captured before any reparenting, so the bubble can always be returned to the pool.
        poolTransform = transform.parent;
    }

    private void Update()
    {
        if (GameManager.JogoPausado) return;

        // Revive bubbles face the camera every frame; the others face it once when shown.
        if (atualizarRotacao) transform.LookAt(Camera.main.transform);

        //Para o inimigo revivido, deve manter a posição dele 
        if (atualizarPosicao && inimigo != null) transform.position = inimigo.position + offset;
        else if (atualizarPosicao) InterromperDialogo();
    }

    public void SetFalaDerrota()
    {
        // Integer Random.Range excludes its upper bound, so every index, nulls included, is
        // equally likely.
        falaAtual = falasDerrota[Random.Range(0, falasDerrota.Length)];
        MostrarDialogo(false, duracaoDerrota);
    }

    public void SetFalaDerrota(Transform parent, Vector3 offset)
    {
        SetParent(parent, offset);
        SetFalaDerrota();
    }

    public void SetFalaVitoria()
    {
        falaAtual = falasVitoria[Random.Range(0, falasVitoria.Length)];
        MostrarDialogo(false, duracaoVitoria);
    }

    public void SetFalaVitoria(Transform parent, Vector3 offset)
    {
        SetParent(parent, offset);
        SetFalaVitoria();
    }


    public void SetFalaRevivido()
    {
        falaAtual = falasRevivido[Random.Range(0, falasRevivido.Length)];
        MostrarDialogo(true, duracaoRevivido);
    }

    public void SetFalaRevivido(Transform parent, Vector3 offset)
    {


        // Offline the bubble is reparented; online Update copies the enemy position plus offset
        // instead.
        if (GameManager.Instance.OfflineMode) 
            SetParent(parent, offset);
        else {
            inimigo = parent;
            this.offset = offset;
            atualizarPosicao = true;
        }
        
   

        SetFalaRevivido();
    }

    private void MostrarDialogo(bool atualizarRotacao, float duracao)
    {
        if (string.IsNullOrEmpty(falaAtual))
        {
            // A null key hides the bubble and skips the pop-in and timer.
            gameObject.SetActive(false);
            return;
        }

        // The key is replaced by its translated text; every SetFala call picks a fresh key before
        // this.
        falaAtual = Idioma.Instance.GetText(falaAtual);
        textoDialogo.text = falaAtual;
        this.atualizarRotacao = atualizarRotacao;

        transform.LookAt(Camera.main.transform);
        mostrandoDialogo = true;


        // Starts at zero scale so the 0.3 s pop-in follows curvaPopIn up to full size.
        balaoDialogo.transform.localScale = scaleDesabilitado;
        gameObject.SetActive(true);
        balaoDialogo.transform.DOScale(1, 0.3f).SetEase(curvaPopIn).OnComplete(() =>
        {
            // The auto-hide timer starts only after the pop-in ends; a duration of zero or less
            // leaves the bubble up until interrupted.
            if (duracao > 0) Invoke(metodoDesabilitar, duracao);
        });
    }

    private void SetParent(Transform parent, Vector3 offset)
    {
        if (parent != null) transform.SetParent(parent);
        // The offset is added to the current local position rather than replacing it, and it
        // applies even when parent is null.
        transform.localPosition += offset;
    }

    private void DesabilitarDialogo()
    {
        balaoDialogo.transform.DOScale(0, 0.2f).OnComplete(Desabilitar);
    }

    public void InterromperDialogo(bool onDisable = false)
    {
        atualizarPosicao = false;
        // Called from OnDisable, the bubble keeps its current parent.
        if (!onDisable) transform.SetParent(poolTransform);
        // Cancelling the pending auto-hide keeps DesabilitarDialogo from running a second time.
        CancelInvoke(metodoDesabilitar);
        DesabilitarDialogo();
    }

    private void Desabilitar()
    {
        mostrandoDialogo = false;
        gameObject.SetActive(false);
        textoDialogo.text = null;
        atualizarRotacao = false;
        // Back under the pool parent so the bubble no longer moves with the enemy.
        transform.SetParent(poolTransform);
    }

    private void OnDisable()
    {
        // A hidden bubble stops following its enemy, and one turned off mid-dialog is cleaned up
        // so no Invoke is left running.
        atualizarPosicao = false;
        if (mostrandoDialogo) InterromperDialogo(true);
    }

}
