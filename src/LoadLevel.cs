using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// Loads scenes behind the screen transition and handles leaving an online match.
/// </summary>
public class LoadLevel : MonoBehaviour
{
    public GameObject imagemCarregando;
    public TransitionEffect transitionEffect;

    private AsyncOperation asyncLoad;

    private void Awake()
    {
        // Time scale is reset when the scene awakes, since a pause may have left it at zero.
        Time.timeScale = 1f;
    }

    void Start()
    {
        transitionEffect.ToggleTransition(false, null);
    }

    /// <summary>
    /// Carregar level assincronamente 
    /// </summary>
    /// <param name="level">Level a ser carregado</param>
    public void CarregarLevel(string level)
    {
        // Se asyncload em processo, não chamar de novo
        if(asyncLoad != null)
        {
            return;
        }

        imagemCarregando.SetActive(true);

        StartCoroutine(CarregarLevelAsync(level));
    }
    /// <summary>
    /// Carregar menu principal
    /// </summary>
    /// <param name="desconectar">Deve desconectar do Photon Master Server</param>
    public void RetornarMenuPrincipal(bool desconectar)
    {
        // Se asyncload em processo, não chamar de novo
        if(asyncLoad != null)
        {
            return;
        }

        if(!PhotonNetwork.OfflineMode)
        {
            Time.timeScale = 1f;

            bool inSteamLobby = GameManager.Instance.InSteamLobby;

            if (!desconectar && inSteamLobby)
            {
                SteamLobby.Instance.ResumeSteamLobby(!PhotonNetwork.IsMasterClient);
            }
            else
            {
                PhotonNetwork.Disconnect();
                if(inSteamLobby)
                {
                    SteamLobby.Instance.LeaveLobby();
                }
            }
        }

        CarregarLevel("MenuPrincipal");
    }

    public void CarregarLevelAtual()
    {
        transitionEffect.ToggleTransition(true, RestartLevel);
    }

    private void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
    }

    /// <summary>
    /// The scene loads hidden; Unity stops at 0.9 progress while activation is off, so that value
    /// marks a finished load. Activation waits until the transition covers the screen.
    /// </summary>
    IEnumerator CarregarLevelAsync(string level)
    {
        // Ativar scene em background
        asyncLoad = SceneManager.LoadSceneAsync(level, LoadSceneMode.Single);
        // Não ativar scene ao ser carregada
        asyncLoad.allowSceneActivation = false;

        // Wait until the asynchronous scene fully loads, 90% progress
        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        // Performing transition
        transitionEffect.ToggleTransition(true, AtivarLevel);
    }

    private void AtivarLevel()
    {
        if(asyncLoad != null)
        {
            asyncLoad.allowSceneActivation = true;
        }
    }
}
