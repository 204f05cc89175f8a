using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows the sentences of the localized file named by KEY in one speech bubble, looping forever,
/// and reloads them when the language changes.
/// </summary>
public class DialogoManager : MonoBehaviour
{
    public string KEY;
    public bool iniciarAuto = true;
    public GameObject balaoDialogo;
    public Text textoDialogo;
    private Vector3 scaleDesabilitado = Vector3.zero;
    public float pausaInicial;
    public AnimationCurve curvaPopIn;

    private int indexSentenca;
    private List<Sentenca> sentencas;
    private Coroutine coroutine; // Referencia de dialogo atual
    private Tween popOut;
    private bool iniciado;

    void Start()
    {
        // Subscribed before the first load so a language change can rebuild the sentence list;
        // OnDestroy removes the handler so the static event keeps no destroyed instance.
        Idioma.OnIdiomaAlterado += AtualizarIdioma;
        textoDialogo.text = "";
        SelecionarIdioma();
    }

    /// <summary>
    /// Restarts the dialog from the first sentence. With no sentences loaded it only hides the
    /// bubble and starts nothing, so the bubble stays empty.
    /// </summary>
    public void IniciarDialogo()
    {
        // Zerar estado
        balaoDialogo.SetActive(false);
        textoDialogo.text = "";
        indexSentenca = 0;

        if (sentencas == null || sentencas.Count == 0)
        {
            return;
        }

        // Only one Dialogar loop may run; a second one would fight over the same bubble and index.
        if( coroutine != null )
        {
            StopCoroutine( coroutine );
        }

        // Marks that the dialog was started, so a later language reload restarts it even when
        // iniciarAuto is off.
        iniciado = true;

        coroutine = StartCoroutine( Dialogar() );
    }

    /// <summary>
    /// Endless loop: show sentence, wait duracao, optionally hide and wait pausa, then move on with
    /// wrap-around. With pausa 0 the bubble stays open and only the text changes.
    /// </summary>
    IEnumerator Dialogar()
    {
        // Delay inicial --------
        if( pausaInicial > 0)
        {
            yield return new WaitForSeconds( pausaInicial );
        }

        // Loop -----------------
        while( true )
        {
            // Atualizar texto ------
            textoDialogo.text = sentencas[ indexSentenca ].texto;
            // Mostrar balão workaround para DOScale não fechar ablão
            balaoDialogo.transform.localScale = scaleDesabilitado;
            // Scale is reset to zero before activation so the pop-in always grows from nothing; a
            // pop-out still running is killed so its end does not hide this sentence.
            popOut?.Kill();
            balaoDialogo.SetActive( true );
            // Aplicar Pop In
            balaoDialogo.transform.DOScale( 1f, 0.2f ).SetEase( curvaPopIn );
            // Duracao da sentenca -------------
            yield return new WaitForSeconds( sentencas[ indexSentenca ].duracao );

            // Pausa entre sentenças ---------
            if( sentencas[ indexSentenca ].pausa > 0f )
            {
                // The bubble is deactivated only when the 0.2 s shrink ends, so it stays visible
                // during the animation.
                popOut = balaoDialogo.transform.DOScale( 0f, 0.2f ).OnComplete( () =>
                {
                    // Quando finaliza animacao de Pop Out desativar balao
                    balaoDialogo.SetActive( false );
                } );
                textoDialogo.text = "";
                
                yield return new WaitForSeconds( sentencas[ indexSentenca ].pausa );
            }

            // Próxima sentença
            indexSentenca = (indexSentenca + 1) % sentencas.Count;
        }
    }

    /// <summary>
    /// Every language maps to a file suffix; unknown values fall back to the en-US file.
    /// </summary>
    private void SelecionarIdioma()
    {
        switch( Opcoes.Instance.IdiomaSelecionado )
        {
            case GameLanguage.English:
                LoadLocalizedDialog(KEY + ".en-US.csv");
                return;
            case GameLanguage.Portuguese:
                LoadLocalizedDialog(KEY + ".pt-BR.csv");
                return;
            case GameLanguage.ChineseSimplified:
                LoadLocalizedDialog(KEY + ".zh-Hans.csv");
                return;
            case GameLanguage.ChineseTraditional:
                LoadLocalizedDialog(KEY + ".zh-Hant.csv");
                return;
            case GameLanguage.Russian:
                LoadLocalizedDialog(KEY + ".ru.csv");
                return;
            case GameLanguage.Japanese:
                LoadLocalizedDialog(KEY + ".ja.csv");
                return;
            case GameLanguage.Spanish:
                LoadLocalizedDialog(KEY + ".es-ES.csv");
                return;
            case GameLanguage.French:
                LoadLocalizedDialog(KEY + ".fr.csv");
                return;
            case GameLanguage.Dutch:
                LoadLocalizedDialog(KEY + ".nl.csv");
                return;
            case GameLanguage.Hungarian:
                LoadLocalizedDialog(KEY + ".hu.csv");
                return;
            default:
                LoadLocalizedDialog(KEY + ".en-US.csv");
                return;
        }
    }
    
    /// <summary>
    /// Stops the running dialog first, because the sentence list it indexes is replaced here.
    /// </summary>
    private void LoadLocalizedDialog(string fileName)
    {
        if( coroutine != null )
        {
            StopCoroutine( coroutine );
        }

        // When the file is missing, the list stays empty and IniciarDialogo is never reached, so
        // the old dialog stays stopped.
        sentencas = new List<Sentenca>();
        // Carregar arquivos da pasta StreamingAssets (read only)
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        if(File.Exists(filePath))
        {
            string dataString = File.ReadAllText(filePath, Encoding.UTF8); // Codificação UTF8 necessário para os idiomas de caracteres diferentes

            SetLocalizedDialog( dataString );
        }
        else
        {
            Debug.LogErrorFormat("Localized dialog {0} not found at {1}", fileName, filePath);
        }
    }

    private void SetLocalizedDialog( string content )
    {
        // Carriage returns are dropped first, so CRLF files split into the same lines.
        string[] lines = content.Replace("\r", "").Split('\n');

        // Separa cada linha de acordo com separador, criando nova sentença
        Sentenca sentenca;
        // Invariant culture so "2.5" parses the same on systems that use a comma as decimal
        // separator.
        var formatter = System.Globalization.CultureInfo.InvariantCulture;
        // Each line is "text;duration;pause", e.g. "Hello;2.5;0.5" shows for 2.5 s and then hides
        // for 0.5 s. Text cannot contain ';', and a line with fewer than three fields throws.
        foreach (var line in lines)
        {
            if (!string.IsNullOrEmpty(line))
            {
                string[] s = line.Split(';');

                // string to float base on invariant culture
                sentenca = new Sentenca {
                    texto = s[0],
                    duracao = float.Parse(s[1], formatter),
                    pausa = float.Parse(s[2], formatter)
                };
                sentencas.Add(sentenca);
            }
        }

        // Restarts after a reload when auto-start is on or the dialog was already running, so a
        // language change swaps text without waiting for another start.
        if( iniciarAuto || iniciado )
        {
            IniciarDialogo();
        }
    }

    public void AtualizarIdioma()
    {
        SelecionarIdioma();
    }

    void OnDestroy()
    {
        Idioma.OnIdiomaAlterado -= AtualizarIdioma;
    }
}
