/*
 * Loads a semicolon-separated key/value file for the language chosen in Opcoes from
 * StreamingAssets into a dictionary, then raises OnIdiomaAlterado so listeners re-read their
 * strings through GetText. One instance persists across scenes and later copies destroy
 * themselves. Calling AtualizarIdioma reloads and replaces the whole dictionary and raises the
 * event again.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System;

public class Idioma : MonoBehaviour
{
    public delegate void AcaoIdiomaAlterado();
    public static event AcaoIdiomaAlterado OnIdiomaAlterado;

    private const string LANGUAGE_FILENAME_EN = "Strings.en-US.csv";
    private const string LANGUAGE_FILENAME_PT = "Strings.pt-BR.csv";
    private const string LANGUAGE_FILENAME_ZH_SIMP = "Strings.zh-Hans.csv";
    private const string LANGUAGE_FILENAME_ZH_TRAD = "Strings.zh-Hant.csv";
    private const string LANGUAGE_FILENAME_RU = "Strings.ru.csv";
    private const string LANGUAGE_FILENAME_JA = "Strings.ja.csv";
    private const string LANGUAGE_FILENAME_ES = "Strings.es-ES.csv";
    private const string LANGUAGE_FILENAME_FR = "Strings.fr.csv";
    private const string LANGUAGE_FILENAME_NL = "Strings.nl.csv";
    private const string LANGUAGE_FILENAME_HU = "Strings.hu.csv";

    /// <summary>
    /// Stays null until a file parses, which GetText uses to report the class as not loaded.
    /// </summary>
    Dictionary<string, string> idiomaSelecionado;

    [HideInInspector]
    public bool isReady;
    public static Idioma Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            isReady = false;
            DontDestroyOnLoad(gameObject);

            // Opcoes.Instance must already be set at this point, because the selected language is
            // read from it immediately.
            SelecionarIdioma();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void SelecionarIdioma()
    {
        switch (Opcoes.Instance.IdiomaSelecionado)
        {
            // The default label shares the English branch, so any language value without its own
            // case loads the English file.
            default:
            case GameLanguage.English:
                LoadLocalizedFile(LANGUAGE_FILENAME_EN);
                break;
            case GameLanguage.Portuguese:
                LoadLocalizedFile(LANGUAGE_FILENAME_PT);
                break;
            case GameLanguage.ChineseSimplified:
                LoadLocalizedFile(LANGUAGE_FILENAME_ZH_SIMP);
                break;
            case GameLanguage.ChineseTraditional:
                LoadLocalizedFile(LANGUAGE_FILENAME_ZH_TRAD);
                break;
            case GameLanguage.Russian:
                LoadLocalizedFile(LANGUAGE_FILENAME_RU);
                break;
            case GameLanguage.Japanese:
                LoadLocalizedFile(LANGUAGE_FILENAME_JA);
                break;
            case GameLanguage.Spanish:
                LoadLocalizedFile(LANGUAGE_FILENAME_ES);
                break;
            case GameLanguage.French:
                LoadLocalizedFile(LANGUAGE_FILENAME_FR);
                break;
            case GameLanguage.Dutch:
                LoadLocalizedFile(LANGUAGE_FILENAME_NL);
                break;
            case GameLanguage.Hungarian:
                LoadLocalizedFile(LANGUAGE_FILENAME_HU);
                break;
        }
    }

    // Update language strings in case language changed by player
    public void AtualizarIdioma()
    {
        SelecionarIdioma();
    }

    /// <summary>
    /// Check if specific key is inside dictionary
    /// </summary>
    /// <returns>Result of translation, or specific value if not found</returns>
    public string GetText(string key)
    {
        // Checked before the lookup so calls made before any file loads return a marker string
        // instead of throwing.
        if (idiomaSelecionado == null)
        {
            return "Class not loaded!";
        }
        else if (idiomaSelecionado.ContainsKey(key))
        {
            // Unescape turns escape sequences written in the file into real characters, so a
            // stored value like a\nb (backslash, n) comes back as two lines.
            return Regex.Unescape(idiomaSelecionado[key]);
        }
        else
        {
            return "Missing translation";
        }
    }

    private void LoadLocalizedFile(string fileName)
    {
        string path = System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        // A missing file only logs an error; any previously loaded dictionary stays in use and no
        // change event fires.
        if (System.IO.File.Exists(path))
        {
            string dataAsCsv = System.IO.File.ReadAllText(path, System.Text.Encoding.UTF8);
            SetLocalizedText(dataAsCsv);
        }
        else
        {
            Debug.LogErrorFormat("Localized file {0} not found at {1}", fileName, path);
        }
    }

    private void SetLocalizedText(string content)
    {
        // A fresh dictionary is built on every load, so keys from a previously loaded language
        // never linger.
        idiomaSelecionado = new Dictionary<string, string>(StringComparer.InvariantCulture);

        // Carriage returns are dropped first, so files with Windows line endings split into the
        // same lines and values.
        string[] lines = content.Replace("\r", "").Split('\n');
        foreach (string line in lines)
        {
            if (!string.IsNullOrEmpty(line))
            {
                // Each line is "key;value"; the value runs to the end of the line, semicolons
                // included. A line with no semicolon throws on partes[1], and a duplicate key throws
                // on Add.
                string[] partes = line.Split(new[] { ';' }, 2);
                idiomaSelecionado.Add(partes[0], partes[1]);
            }
        }

        isReady = true;
        // Raised after isReady is set, so handlers that check isReady see the new strings.
        OnIdiomaAlterado?.Invoke();
    }
}
