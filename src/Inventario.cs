using Photon.Pun;
using UnityEngine;

// Controla o comportamento do inventário de armas e qual arma está ativa no slot
public class Inventario : MonoBehaviour
{
    /// <summary>
    /// Signature for listeners of OnArmaTrocada; raised only on the owning client after a slot
    /// becomes active.
    /// </summary>
    public delegate void AcaoArmaTrocada();

    [Tooltip("Posicao de onde o inventario/arma ficara visualmente")]
    public GameObject posicaoInventario;

    // Armas a serem instanciadas inicialmente caso o inventário não tenha sido criado
    public GameObject[] armasObj;

    // Armas que estao no inventário
    private Arma[] armas;

    private SlotArma[] slotsUI;

    // Índice da arma que está ativa
    private int armaAtual;

    private DetalhesArma detalhesUI;

    // Se o player tem munição infinita
    private bool municaoInfinita;

    public GameObject particulasUpgrade;

    /// <summary>
    /// Null until Start allocates the array; afterwards it can still return null for an empty
    /// active slot.
    /// </summary>
    public Arma CurrentWeapon
    {
        get
        {
            if (armas == null) return null;

            return armas[armaAtual];
        }
    }

    public AcaoArmaTrocada OnArmaTrocada;
    private IdentificadorPlayer identificador;

    private int nArmasRuna;
    private PhotonView photonView;


    private void Awake()
    {
        identificador = GetComponent<IdentificadorPlayer>();
        photonView = GetComponent<PhotonView>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read before the ownership check so remote copies also size their arrays; only the owner
        // looks up its UI by this id.
        int id = identificador.IdJogadorRef;

        // Allocated for every copy, including remote ones, because PosicionarArma fills slots on
        // remote clients as weapons arrive over the network.
        armas = new Arma[armasObj.Length];

        // Remote copies have no UI of their own, so slotsUI and detalhesUI stay null for them and
        // every UI call below is guarded by IsMine.
        if (!photonView.IsMine)
        {
            return;
        }

        GameObject inventarioUI = GameObject.FindGameObjectWithTag(id + "_Inventario");
        slotsUI = inventarioUI.GetComponentsInChildren<SlotArma>();
        // Slots are sorted by GameObject name so that UI index i matches weapon slot i; renaming
        // slot objects changes this mapping.
        System.Array.Sort(slotsUI, Comparar);

        detalhesUI = inventarioUI.GetComponentInChildren<DetalhesArma>();

        // Carrega as armas no inventário e desativa todas
        for (int i = 0; i < armas.Length; i++)
        {
            if (armasObj[i] != null)
                InstanciarArma(i, armasObj[i], false);
        }

        // Ativa a primeira arma (index 0)
        AtivarArma(0);
    }

    // Troca para o próximo slot do inventário
    public void TrocarArmaProxima()
    {
        // The loop assumes at least one slot holds a weapon; with every slot empty it never ends.
        int indexArma = armaAtual;
        // Busca o próximo índice de slot correspontente a uma arma no inventário
        do
        {
            // Circula entre os slots
            indexArma = (indexArma + 1) % armas.Length;
        } while (armas[indexArma] == null);

        TrocarArma(indexArma);
    }

    // Troca para o slot anterior do inventário
    public void TrocarArmaAnterior()
    {
        int indexArma = armaAtual;
        // Busca o slot anterior correspontente a uma arma no inventário
        do
        {
            // Circula entre os slots
            indexArma = (indexArma - 1 + armas.Length) % armas.Length;
        } while (armas[indexArma] == null);

        TrocarArma(indexArma);
    }


    // Desativa a arma atual e ativa outra arma escolhida
    public void TrocarArma(int slot)
    {
        // Reselecting the active slot is ignored, which avoids replaying the sound and the network
        // activation.
        if (slot == armaAtual) return;

        // Switching is blocked while the current weapon is mid-attack; this dereference assumes
        // the active slot is not empty.
        if (armas[armaAtual].estaAtacando) return;

        if (armas[slot] != null)
        {
            SoundManager.Instance.PlaySFX(2, 0.2f, 1f);
            AtivarArma(slot);
        }
    }

    /// <summary>
    /// When substituir is true the old object is destroyed first. Online, the slot index travels as
    /// instantiation data, and only offline does this method call Init itself.
    /// </summary>
    private void InstanciarArma(int slot, GameObject arma, bool substituir)
    {
        if (substituir)
        {
            // Online the replaced weapon leaves every client and the room's buffer.
            if (PhotonNetwork.OfflineMode)
                Destroy(armasObj[slot]);
            else
                PhotonNetwork.Destroy(armasObj[slot]);
        }
        if (PhotonNetwork.OfflineMode)
        {
            armasObj[slot] = Instantiate(arma, transform);

        }
        else
            armasObj[slot] = PhotonNetwork.Instantiate(arma.name, Vector3.zero, Quaternion.identity, 0, new object[] { slot });

        // Busca o objeto que represente a arma
        Arma scriptArma = armasObj[slot].GetComponentInChildren<Arma>();
        if (scriptArma == null)
        {
            scriptArma = armasObj[slot].GetComponent<Arma>();
        }
        armas[slot] = scriptArma;
        if (municaoInfinita)
            armas[slot].SetMunicaoInfinita(true);

        if (photonView.IsMine)
        {
            // Define o ícone da arma no slot da UI
            slotsUI[slot].SetIcone(armas[slot].icone);
        }
        // Hidden right away; only AtivarArma shows the selected slot.
        armasObj[slot].SetActive(false);

        // Sobrescreve posição e rotação da arma pra combinar com os players offline
        PosicionarArma(armasObj[slot].transform);

        // Inicializa a arma manualmente quando precisar
        if (PhotonNetwork.OfflineMode)
        {
            scriptArma.Init();
        }
    }

    /// <summary>
    /// Parents to the hold point and resets the local pose. Setting localRotation after rotation
    /// makes the final rotation match the parent.
    /// </summary>
    public void PosicionarArma(Transform arma)
    {
        arma.SetParent(posicaoInventario.transform);
        arma.rotation = posicaoInventario.transform.rotation;
        arma.localRotation = Quaternion.identity;
        arma.localPosition = Vector3.zero;
    }

    /// <summary>
    /// On remote clients this adopts the networked weapon object into the slot, replacing any
    /// placeholder that was there.
    /// </summary>
    public void PosicionarArma(Transform armaTransform, int slot, Arma arma)
    {
        PosicionarArma(armaTransform);
        // Substitui a arma pela nova com essa posição e rotação
        if (!photonView.IsMine)
        {

            if (armasObj[slot] != null)
            {
                // Só destrói se for um objeto instanciado (não a posição inicial da cena)
                if (!string.IsNullOrEmpty(armasObj[slot].scene.name))
                {
                    Destroy(armasObj[slot]);
                }
            }
            armasObj[slot] = armaTransform.gameObject;
            armas[slot] = arma;
        }
    }

    /// <summary>
    /// Runs locally and, when the caller owns the object online, forwards to the other clients.
    /// Remote copies then run it without sending it on again.
    /// </summary>
    [PunRPC]
    private void AtivarArma(int slot)
    {
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("AtivarArma", RpcTarget.Others, slot);
        }
        // Salva o índice da arma ativa
        armaAtual = slot;

        for (int i = 0; i < armasObj.Length; i++)
        {
            // Desativa todas as outras armas no inventário
            if (i != armaAtual && armasObj[i] != null)
            {
                armasObj[i].SetActive(false);
                if (photonView.IsMine)
                {
                    // Desativa o indicador de arma ativa nos outros slots da UI
                    slotsUI[i].SetAtivo(false);
                }
            }
        }

        // Ativa a arma atual na mão do player
        if (armasObj[armaAtual] != null)
            armasObj[armaAtual].SetActive(true);

        // Everything after this needs the owner's UI and a non-empty active slot.
        if (!photonView.IsMine) return;

        // Ativa o indicador de arma ativa no slot selecionado da UI
        slotsUI[armaAtual].SetAtivo(true);

        // Mostra os detalhes da nova arma ativa
        detalhesUI.SetArmaDisplay(armas[armaAtual]);
        armas[armaAtual].AtualizarUI();

        if (OnArmaTrocada != null)
            OnArmaTrocada.Invoke();
    }

    // Método utilizado para ser chamado por outros scripts
    public void SetNovaArma(GameObject novaArma, bool ativarArma)
    {
        // Caso coloque arma nova no inventário, primeiro verifica se tem um slot vazio
        int slotLivre = -1;
        // The first empty slot wins, so new weapons fill slots from low to high index.
        for (int i = 0; i < armas.Length; i++)
        {
            // Se tiver um espaço vazio, salva o index
            if (armas[i] == null)
            {
                slotLivre = i;
                break;
            }
        }

        if (slotLivre == -1) // Não tem um slot livre? Então substitui a atual
        {
            // A full inventory replaces the active weapon and keeps the slot index.
            InstanciarArma(armaAtual, novaArma, true); // Substitui a arma atual pela nova
            slotLivre = armaAtual;
        }
        else // Tem espaço vago
        {
            InstanciarArma(slotLivre, novaArma, false); // Carrega uma nova arma no slot livre
        }

        // Define a arma como ativa; one that took the active slot is always shown
        if (ativarArma || slotLivre == armaAtual)
        {
            SoundManager.Instance.PlaySFX(2, 0.2f, 1f);
            AtivarArma(slotLivre);
        }

        ExibirEfeitoUpgrade();
    }

    public void SetNovaArmaRuna(GameObject novaArma, bool ativarArma)
    {
        // The count only grows. Calls 1 and 2 go through SetNovaArma, and from call 3 on slot 0 is
        // always overwritten.
        nArmasRuna++;

        if (nArmasRuna < 3) // Para as primeiras 2 armas, não substitui, adiciona
        {
            SetNovaArma(novaArma, ativarArma);
            return;
        }
        else // Deixa as 3 últimas armas únicas para cada inventário
        {
            InstanciarArma(0, novaArma, true); // Substitui a arma do slot runa pela nova
            if (ativarArma || armaAtual == 0)
            {
                AtivarArma(0);
            }
        }

        // Online, the effect is shown only through SetNovaArma's path, so calls 3 and later have
        // no effect when connected.
        if (PhotonNetwork.OfflineMode)
        {
            ExibirEfeitoUpgrade();
        }
    }

    // Destrói a arma atual no slot ativo
    public void RemoverArmaAtual()
    {
        // Empties the active slot. Only the owner then moves to the first occupied slot; if none
        // remains, armaAtual still points at the empty slot.
        Destroy(armasObj[armaAtual]);
        armasObj[armaAtual] = null;

        armas[armaAtual] = null;

        if (!photonView.IsMine)
        {
            return;
        }

        // Esconde o indicador de arma selecionada e remove o ícone do slot
        slotsUI[armaAtual].SetAtivo(false);
        slotsUI[armaAtual].SetIcone(null);

        for (int i = 0; i < armas.Length; i++)
        {
            if (armas[i] != null)
            {
                AtivarArma(i);
                break;
            }
        }
    }

    public Arma GetArmaAtual()
    {
        return armas[armaAtual];
    }

    public Arma[] GetArmasInventario()
    {
        return armas;
    }

    // Ordena os slots da UI do inventário pelo nome
    int Comparar(SlotArma x, SlotArma y)
    {
        return x.gameObject.name.CompareTo(y.gameObject.name);
    }


    // --------------------------UPGRADES-----------------------------


    // Aumenta o dano da arma em uma determinada quantidaade
    public void UpgradeDanoArmaAtual()
    {
        armas[armaAtual].UpgradeDano();

        // The counter is kept on the weapon, apart from UpgradeDano itself, so the details display
        // can show how many upgrades were applied.
        armas[armaAtual].upgradesDano++;
        ExibirEfeitoUpgrade();
        detalhesUI.RefreshDisplay();
    }

    // Aumenta velocidade de ataque da arma
    public void AjustarTempoAtaqueArmaAtual(float tempo)
    {
        armas[armaAtual].AjustarTempoAtaque(tempo);

        armas[armaAtual].upgradesFireRate++;
        ExibirEfeitoUpgrade();
        detalhesUI.RefreshDisplay();
    }

    public void MunicaoMaximaArmaAtual()
    {
        armas[armaAtual].MunicaoMaxima();
        ExibirEfeitoUpgrade();
    }

    // Aumenta a capacidade máxima de munição da arma
    public void UpgradeMunicaoArmaAtual()
    {
        armas[armaAtual].UpgradeMunicao();
        armas[armaAtual].upgradesMunicao++;
        ExibirEfeitoUpgrade();
    }

    /// <summary>
    /// Same broadcast pattern as AtivarArma. The particle object is only switched on here and is
    /// expected to turn itself off.
    /// </summary>
    [PunRPC]
    private void ExibirEfeitoUpgrade()
    {
        if (!PhotonNetwork.OfflineMode && photonView.IsMine)
        {
            photonView.RPC("ExibirEfeitoUpgrade", RpcTarget.Others);
        }
        // Faz as partículas piscarem no player
        particulasUpgrade.SetActive(true);
    }

    // Deixa a munição de todas as armas no máximo
    public void MunicaoMaxima()
    {
        for (int i = 0; i < armas.Length; i++)
        {
            if (armas[i] != null)
                armas[i].MunicaoMaxima();
        }

        // Refreshes only the active weapon's HUD, and assumes that slot is not empty.
        armas[armaAtual].AtualizarUI();
    }


    // Usa comportamento primário da atual (Ex: Disparar a arma de fogo)
    public void UsarArmaAtual()
    {
        armas[armaAtual].Atacar();
    }

    public void DesabilitarInventario()
    {
        posicaoInventario.SetActive(false);
    }

    public void HabilitarInventario()
    {
        posicaoInventario.SetActive(true);
    }

    // Habilita munição infinita para todas as armas
    public void MunicaoInfinita()
    {
        // The flag is kept so that weapons created later by InstanciarArma also get infinite ammo.
        municaoInfinita = true;

        for (int i = 0; i < armas.Length; i++)
        {
            if (armas[i] != null)
                armas[i].SetMunicaoInfinita(municaoInfinita);
        }

        armas[armaAtual].AtualizarUI();
    }

    // Busca informações na UI dos detalhes da arma e atualiza com os novos valores das armas
    public void RefreshDetalhesDisplay()
    {
        detalhesUI.RefreshDisplay();
    }

    public void DesativarInfoCoop()
    {
        detalhesUI.DesativarInfoCoop();
    }


    public void IniciarAtaque()
    {
        armas[armaAtual].IniciarAtaque();
    }

    public void FinalizarAtaque()
    {
        armas[armaAtual].FinalizarAtaque();
    }

    public void Especial()
    {
        armas[armaAtual].Especial();
    }


}
