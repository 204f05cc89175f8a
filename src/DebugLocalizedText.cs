/*
 * Scans every Text under the listed canvases, inactive ones included, and collects in SearchResult
 * those without an IdiomaText, those whose key is empty, or those using keySearch; each search
 * replaces the previous result list.
 */
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using UnityEngine.UI;

public class DebugLocalizedText : MonoBehaviour
{
    public Transform[] canvases;
    public List<Text> SearchResult;

    public string keySearch;

    public void GetNonLocalizedText()
    {
        SearchResult = new List<Text>();

        foreach(Transform canvas in canvases)
        {
            // Passing true includes inactive objects; a canvas nested under another listed canvas
            // is scanned twice, so its texts appear twice in the result.
            Text[] texts = canvas.GetComponentsInChildren<Text>(true);
            foreach(Text text in texts)
            {
                if (text.GetComponent<IdiomaText>() == null)
                {
                    SearchResult.Add(text);
                }
            }
        }
    }

    public void GetEmptyLocalizedText()
    {
        SearchResult = new List<Text>();

        foreach (Transform canvas in canvases)
        {
            Text[] texts = canvas.GetComponentsInChildren<Text>(true);
            foreach (Text text in texts)
            {
                IdiomaText idioma = text.GetComponent<IdiomaText>();
                if (idioma != null && string.IsNullOrEmpty(idioma.KEY))
                {
                    SearchResult.Add(text);
                }
            }
        }
    }

    public void CheckKeyUsage()
    {
        SearchResult = new List<Text>();

        foreach (Transform canvas in canvases)
        {
            Text[] texts = canvas.GetComponentsInChildren<Text>(true);
            foreach (Text text in texts)
            {
                IdiomaText idioma = text.GetComponent<IdiomaText>();
                // The comparison is exact and case-sensitive, so a key "Title" does not match a
                // keySearch of "TITLE".
                if (idioma != null && idioma.KEY.Equals(keySearch))
                {
                    SearchResult.Add(text);
                }
            }
        }
    }

    public void RemoveNullFromResult()
    {
        if (SearchResult == null)
            return;

        List<Text> result = new List<Text>();
        foreach (Text text in SearchResult)
        {
            // Unity's overloaded null check also treats destroyed Text objects as null, so entries
            // removed from the scene since the last search are dropped here.
            if (text != null)
                result.Add(text);
        }
        SearchResult = result;
    }
}
