/*
 * Runs the trigger zone around a downed player, in which other players stand to revive them.
 * Players tagged Player who enter the collider, other than the parent, are kept in
 * jogadoresDentro. Each frame, Update drops helpers who have died, then advances a timer scaled by
 * the number of helpers and fills the slider. When the timer reaches tempoParaReviver,
 * ReviverJogadorPUN runs on every client (by RPC online, directly offline). It hides the bar and
 * disables this component, and OnDisable then turns off the collider and the marker and clears
 * helpers and timer.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class ReviveCoop : MonoBehaviour
{
    public GameObject canvasRevivendo;
    public GameObject sinalizacaoTrigger;

    private VidaJogador vidaJogador;
    private Collider colliderRevive;

    private Slider sliderRevivendo;

    /// <summary>
    /// Also used as the slider's maxValue, so the slider reads in seconds of revive progress.
    /// </summary>
    private float tempoParaReviver = 5f;

    private JogadorHUD jogadorHUD;

    private HashSet<VidaJogador> jogadoresDentro;
    private HashSet<VidaJogador> removidos;
    private float timer = 0f;

    private void Awake()
    {
        vidaJogador = GetComponentInParent<VidaJogador>();
        colliderRevive = GetComponent<Collider>();
        sliderRevivendo = canvasRevivendo.GetComponentInChildren<Slider>();
        jogadoresDentro = new HashSet<VidaJogador>();
        removidos = new HashSet<VidaJogador>();

        sliderRevivendo.maxValue = tempoParaReviver;
        ToggleCanvas(false);
    }

    private void Update()
    {
        if (GameManager.JogoPausado)
        {
            return;
        }

        ChecarJogadoresAjudando();

        if (jogadoresDentro.Count > 0)
        {
            // Each helper adds real time, so with tempoParaReviver 5, two helpers fill the bar in
            // 2.5 s and three in about 1.7 s.
            timer += Time.deltaTime * jogadoresDentro.Count;
            sliderRevivendo.value = timer;

            if (timer >= tempoParaReviver)
            {
                ReviverJogador();
            }
        }
        else
        {
            // Progress is not kept: once the last helper leaves or dies, the next helper starts
            // again from zero.
            timer = 0f;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Comparing with transform.parent skips the player this zone hangs under, so the downed
        // player cannot count as their own helper.
        if (other.CompareTag("Player") && other.transform != transform.parent)
        {
            // While anyone is helping, the downed player is marked as no longer waiting;
            // OnTriggerExit and ChecarJogadoresAjudando set it back when the zone empties.
            vidaJogador.SetEsperandoReviver(false);
            jogadoresDentro.Add(other.GetComponent<VidaJogador>());
            ToggleCanvas(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && other.transform != transform.parent)
        {
            jogadoresDentro.Remove(other.GetComponent<VidaJogador>());

            // Waiting is restored only if the player is still down; after a revive the zone is
            // already empty and disabled.
            if (jogadoresDentro.Count == 0 && vidaJogador.estaMorto)
            {
                vidaJogador.SetEsperandoReviver(true);
                ToggleCanvas(false);
            }
        }
    }

    private void ReviverJogador()
    {
        if (PhotonNetwork.OfflineMode)
        {
            ReviverJogadorPUN();
        }
        else if (vidaJogador.photonView.IsMine)
        {
            // Only the downed player's owner sends it, so the revive runs once; the RPC goes
            // through the player's view so every client hides the bar and disables this zone.
            vidaJogador.photonView.RPC(nameof(ReviverJogadorPUN), RpcTarget.All);
        }
    }

    /// <summary>
    /// Public and called through the player's photonView RPC, so every client runs it with its own
    /// jogadoresDentro set.
    /// </summary>
    public void ReviverJogadorPUN()
    {
        // The achievement counts only for the local helpers inside the zone, not for the revived
        // player or bystanders, except offline where one machine plays both.
        if (GameManager.Instance.OfflineMode || jogadoresDentro.Any(j => j.photonView.IsMine))
        {
            AchievementsManager.Instance.CheckReviveCoop();
        }

        ToggleCanvas(false);

        // Only the owner of the downed player starts the actual revive; other clients just update
        // visuals and disable the zone.
        if (vidaJogador.photonView.IsMine)
        {
            vidaJogador.IniciarReviver(false);
        }

        // Disabling runs OnDisable, which turns off the collider and marker, so no further helpers
        // are counted.
        this.enabled = false;
    }

    private void ChecarJogadoresAjudando()
    {
        if (jogadoresDentro.Count > 0)
        {
            // Dead helpers are gathered first and removed afterwards, because a HashSet cannot be
            // changed while it is being enumerated.
            removidos.Clear();

            // Inside this loop vidaJogador is each helper, not the downed player held in the
            // field.
            foreach (var vidaJogador in jogadoresDentro)
            {
                if (vidaJogador.estaMorto)
                {
                    removidos.Add(vidaJogador);
                }
            }

            jogadoresDentro.ExceptWith(removidos);

            // Same emptying rule as OnTriggerExit, for helpers who died inside the zone instead of
            // walking out.
            if (jogadoresDentro.Count == 0 && vidaJogador.estaMorto)
            {
                vidaJogador.SetEsperandoReviver(true);
                ToggleCanvas(false);
            }
        }
    }

    private void OnEnable()
    {
        colliderRevive.enabled = true;
        sinalizacaoTrigger.SetActive(true);
    }

    private void OnDisable()
    {
        colliderRevive.enabled = false;
        timer = 0f;
        // Clearing here means a re-enabled zone starts with no helpers and no progress.
        jogadoresDentro.Clear();
        sinalizacaoTrigger.SetActive(false);
    }

    private void ToggleCanvas(bool ativar)
    {
        if (ativar)
        {
            // Turns the world-space bar toward the main camera's parent before showing it.
            canvasRevivendo.transform.LookAt(Camera.main.transform.parent);
        }

        if (jogadorHUD != null)
        {
            // The player's own HUD bars are hidden while the revive bar is shown, and shown again
            // when it is hidden.
            jogadorHUD.ExibirBarras(!ativar);
        }

        canvasRevivendo.SetActive(ativar);
        // Resetting on every toggle is only visual; Update writes the current timer back into the
        // slider on the next frame with helpers present.
        sliderRevivendo.value = 0;
    }

    /// <summary>
    /// Drops all helpers and progress without touching the downed player's waiting state or
    /// enabling or disabling the zone.
    /// </summary>
    public void CancelarReviver()
    {
        jogadoresDentro.Clear();
        timer = 0;
        ToggleCanvas(false);
    }

    public void SetJogadorHUD(JogadorHUD jogadorHUD)
    {
        this.jogadorHUD = jogadorHUD;
    }
}
