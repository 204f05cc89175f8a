using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// Shop item that stays unlocked across sessions, stored under NOME_KEY and optionally gated by
/// REQUISITO_KEY.
/// </summary>
public abstract class ItemDesbloqueavel : Item
{
    [Header ("Desbloqueavel")]

    [Tooltip ("Key usada no SaveManager")]
    public string NOME_KEY;

    [Tooltip ("Item que precisa ser desbloqueado antes")]
    public string REQUISITO_KEY;

    public bool desbloqueado;
    private bool primeiroOnEnable = true;
    public Material matBloqueado;

    /// <summary>
    /// Coin purchase marks the item unlocked before saving, then reports the price and the balance
    /// left after spending.
    /// </summary>
    protected override void Comprar ()
    {        
        desbloqueado = true;
        Desbloquear();

        string eventName = "ItemDesbloqueado";
        var eventParams = new Dictionary<string, object>
        {
            { "nome", idiomaKey },
            { "preco", preco },
            { "saldoJogador", MoedaManager.Instance.saldoJogador }
        };
        Analytics.CustomEvent(eventName, eventParams);
    }

    /// <summary>
    /// In-app purchase unlocks the same way but sends no analytics event.
    /// </summary>
    public override void ComprarIAP ()
    {
        desbloqueado = true;
        Desbloquear();
    }

    /// <summary>
    /// Persists the current state; while locked, the price is shown only if the requirement is
    /// already met.
    /// </summary>
    private void Desbloquear ()
    {
        if (desbloqueado)
        {
            SalvarDesbloqueavel (NOME_KEY, true, true);
            precoDisplay.SetActive (false);
            DesbloquearVisual ();
        }
        else
        {
            SalvarDesbloqueavel (NOME_KEY, false, true);
            precoDisplay.SetActive (PodeDesbloquear ());
            DesbloquearVisual ();
        }
    }

    protected abstract void SalvarDesbloqueavel (string key, bool desbloqueado, bool gravar);

    protected abstract bool GetDesbloqueavel (string key);

    public override void RefreshUI ()
    {
        // Price display is hidden once unlocked or while the required item is still locked.
        precoDisplay.SetActive (!desbloqueado && PodeDesbloquear ());
        base.RefreshUI ();
    }

    /// <summary>
    /// Verifica se não tem requisito de desbloqueio para comprar ou se o bloqueio ja foi desbloqueado
    /// </summary>
    public bool PodeDesbloquear ()
    {
        // An empty or null REQUISITO_KEY means no requirement.
        return string.IsNullOrEmpty (REQUISITO_KEY) || GetDesbloqueavel (REQUISITO_KEY);
    }   

    protected override void OnEnable ()
    {
        // The saved state is read only on the first enable, before base.OnEnable refreshes the UI
        // with it; an item marked unlocked in the inspector is never overwritten by the save.
        if (primeiroOnEnable)
        {
            if (!desbloqueado)
            {
                desbloqueado = GetDesbloqueavel (NOME_KEY);
            }
            primeiroOnEnable = false;
        }

        base.OnEnable ();
    }

    /// <summary>
    /// Atualizar a trocar de material do modelo e carregar informacoes visuais para a compra
    /// </summary>
    public abstract void DesbloquearVisual ();
}
