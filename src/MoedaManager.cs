/*
 * Holds the player's saved coin balance and the current match's coins, and shows them in two UI
 * texts found by tag. Every change to the player balance is saved through SaveManager. Smooth
 * updates pop the text's scale and count the shown number toward the target in Update. Both
 * counters share one interpolation factor t, and the player counter is served first.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoedaManager : MonoBehaviour
{
    private Text txtSaldoJogador;
    private Text txtSaldoPartida;

    public int saldoJogador;
    public int saldoPartida;

    private int coinsAux;
    private int coinsAuxPartida;
    private bool refreshing;
    private bool refreshingMatch;
    private float t;

    public static MoedaManager Instance;


    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }

        GameObject s;

        // Either text may be missing; the matching update methods then return without doing
        // anything.
        if((s = GameObject.FindGameObjectWithTag("SaldoJogador")) != null)
        {
            txtSaldoJogador = s.GetComponent<Text>();
        }
        
        if((s = GameObject.FindGameObjectWithTag("SaldoPartida")) != null)
        {
            txtSaldoPartida = s.GetComponent<Text>();
        }
        
    }

    private void Start()
    {
        saldoJogador = SaveManager.Instance.GetMoedas();
        saldoPartida = 0;

        AtualizarUISaldoJogador(false);
        AtualizarUISaldoPartida(false);
    }

    private void Update()
    {
        if (refreshing)
        {
            // Lerp runs from the shown value to the target while t rises by 2 per second, so t
            // reaches 1 within 0.5 s and the loop ends. Example: 100 to 200 at t = 0.1 shows 110.
            coinsAux = Mathf.RoundToInt(Mathf.Lerp(coinsAux, saldoJogador, t));
            txtSaldoJogador.text = coinsAux.ToString();
            t += 2f * Time.unscaledDeltaTime;

            if (coinsAux == saldoJogador)
            {
                refreshing = false;
            }
        }
        else if (refreshingMatch)
        {
            // Runs only once the player counter has finished, since the two branches are
            // exclusive.
            coinsAuxPartida = Mathf.RoundToInt(Mathf.Lerp(coinsAuxPartida, saldoPartida, t));
            txtSaldoPartida.text = coinsAuxPartida.ToString();
            t += 2f * Time.unscaledDeltaTime;

            if (coinsAuxPartida == saldoPartida)
            {
                refreshingMatch = false;
            }
        }
    }

    public void AddSaldoJogador(int moedas)
    {
        AddSaldoJogador(moedas, false);
    }

    /// <summary>
    /// gravar is passed through to SaveManager.SalvarMoedas along with the new balance.
    /// </summary>
    public void AddSaldoJogador(int moedas, bool gravar)
    {
        saldoJogador += moedas;

        AtualizarUISaldoJogador();

        SaveManager.Instance.SalvarMoedas(saldoJogador, gravar);
    }

    public bool GastarSaldoJogador(int moedas)
    {
        // If the balance is too small, the text gives a quick pulse, the balance is left unchanged
        // and the method returns false.
        if (moedas > saldoJogador)
        {
            Sequence s = DOTween.Sequence();
            s.Append(txtSaldoJogador.transform.DOScale(1.3f, .1f));
            s.Append(txtSaldoJogador.transform.DOScale(1f, .1f));
            s.Play();

            return false;
        }

        saldoJogador -= moedas;

        AtualizarUISaldoJogador();

        SaveManager.Instance.SalvarMoedas(saldoJogador, false);

        return true;
    }

    public void AddSaldoPartida(int moedas)
    {
        saldoPartida += moedas;

        AtualizarUISaldoPartida();
    }

    private void AtualizarUISaldoJogador(bool smooth = true)
    {
        if (txtSaldoJogador == null)
            return;

        if (smooth)
        {
            Sequence s = DOTween.Sequence();
            s.Append(txtSaldoJogador.transform.DOScale(1.3f, .3f));
            s.Append(txtSaldoJogador.transform.DOScale(1f, .3f));
            s.Play();

            // Restarting t keeps the count smooth. The start value is read from the text only when
            // no count is running, so a running count continues from the number it shows.
            t = 0;
            if (!refreshing) int.TryParse(txtSaldoJogador.text, out coinsAux);

            refreshing = true;
        }
        else
        {
            txtSaldoJogador.text = saldoJogador.ToString();
        }
    }

    private void AtualizarUISaldoPartida(bool smooth = true)
    {
        if (txtSaldoPartida == null)
            return;

        if (smooth)
        {
            Sequence s = DOTween.Sequence();
            s.Append(txtSaldoPartida.transform.DOScale(1.3f, .15f));
            s.Append(txtSaldoPartida.transform.DOScale(1f, .15f));
            s.Play();

            t = 0;

            // Counts from the last shown match value, which starts at 0.
            refreshingMatch = true;
        }
        else
        {
            txtSaldoPartida.text = saldoPartida.ToString();
        }
    }

    /// <summary>
    /// Lets a newly shown screen supply its own balance text, which is filled at once without
    /// animation.
    /// </summary>
    public void SetSaldoJogadorText(Text txtSaldoJogador)
    {
        this.txtSaldoJogador = txtSaldoJogador;

        AtualizarUISaldoJogador(false);
    }
}
