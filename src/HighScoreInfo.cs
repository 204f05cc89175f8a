/*
 * Shows the saved high score when the scene starts, or hides its own object when SaveManager
 * returns none.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreInfo : MonoBehaviour
{
    public GameObject[] avatars;
    public GameObject[] maps;

    public Text roundText;
    public Text pontosText;

    private HighScore hs;

    void Start()
    {
        hs = SaveManager.Instance.GetHighScore();

        if(hs != null)
        {
            SetHighScore();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Personagem indexes avatars directly, while Mapa is one-based: Mapa 1 turns on maps[0].
    /// </summary>
    private void SetHighScore()
    {
        // Avatar
        avatars[hs.Personagem].SetActive(true);

        // Texto de Round
        roundText.text = "Round " + hs.Round;
        // Texto de Pontuacao
        pontosText.text = hs.Pontuacao + " pts";

        // Mapa
        maps[hs.Mapa - 1].SetActive(true);
    }
}
