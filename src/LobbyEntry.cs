using UnityEngine;
using UnityEngine.UI;

using Photon.Realtime;

/// <summary>
/// Script que cuida da do componente de cada entrada de jogador no menu.
/// </summary>
public class LobbyEntry : MonoBehaviour
{
    [Header("UI")]
    public Image entryBackground;
    public GameObject[] characters;
    public Text textNickname;

    public Sprite emptyRuneSprite;
    public Image[] runeSlots;

    public GameObject iconSearching;
    public Button buttonInvite;

    [Header("Character")]
    public Lobby lobby;
    public Transform pivot;
    public Material materialNotReady;

    [Header("HUD")]
    public Transform canvasNicknameHUD;
    public UIBeautify nicknameHUD;
    public Text textNicknameHUD;

    [Header("Colors")]
    public Color colorLocalNickname;
    public Color colorDefaultNickname;
    public Color colorDefault;
    public Color colorEmpty;

    GameObject charInstance;
    Camera mainCamera;

    Material[] materialDefault;

    int actorNumber = -1;
    int lastCharacter = -1;


    /// <summary>
    /// Se o jogador está vazio, quando o photon player é nulo.
    /// </summary>
    public bool IsEmpty { get { return actorNumber == -1; } }


    private void Update()
    {
        if (actorNumber != -1)
        {
            canvasNicknameHUD.LookAt(mainCamera.transform);
        }
    }

    /// <summary>
    /// Adiciona as informações do novo player e dados, caso ele já exista as informações são atualizadas.
    /// </summary>
    /// <param name="player"></param>
    public void SetPlayer(Photon.Realtime.Player player)
    {
        if(mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        // An actor number of -1 marks the entry empty, so a valid one here makes it occupied.
        actorNumber = player.ActorNumber;

        // Personagem
        bool onLobby = player.CustomProperties.ContainsKey(Lobby.KEY_LOBBY_READY) ? (bool)player.CustomProperties[Lobby.KEY_LOBBY_READY] : false;

        entryBackground.color = colorDefault;

        buttonInvite.gameObject.SetActive(false);
        iconSearching.SetActive(!onLobby);

        textNickname.text = player.NickName;
        textNickname.color = player.IsLocal ? colorLocalNickname : colorDefaultNickname;

        textNicknameHUD.text = player.NickName;
        nicknameHUD.PopIn(1f);

        // Out-of-range or missing character indexes fall back to 0 so both character arrays can be
        // indexed safely.
        int characterIndex = player.CustomProperties.ContainsKey("personagem") ? (int)player.CustomProperties["personagem"] : 0;

        if (characterIndex < 0 || characterIndex >= characters.Length || characterIndex >= lobby.characters.Length)
            characterIndex = 0;

        // Desativar selecionado anterior
        foreach (var item in characters)
        {
            item.SetActive(false);
        }

        characters[characterIndex].SetActive(onLobby);

        string[] runeRefs = player.CustomProperties.ContainsKey("runas") ? (string[])player.CustomProperties["runas"] : null;

        if(runeRefs != null)
        {
            // Only as many slots as both arrays hold are filled; extra runes are ignored and
            // unfilled slots keep their sprite.
            for (int i = 0; i < runeRefs.Length && i < runeSlots.Length; i++)
            {
                if (!string.IsNullOrEmpty(runeRefs[i]))
                {
                    runeSlots[i].sprite = Resources.Load<Sprite>("Sprites/Runas/" + runeRefs[i]);
                }
                else
                {
                    runeSlots[i].sprite = emptyRuneSprite;
                }
            }
        }

        // The model is rebuilt only when the character changes, so property updates for skin or
        // runes reuse it.
        if(charInstance != null && lastCharacter != characterIndex)
            Destroy(charInstance);

        // The local player gets no model instance here; only remote players do.
        if (!player.IsLocal)
        {
            if (lastCharacter != characterIndex)
            {
                charInstance = Instantiate(lobby.GetCharacterLobby(characterIndex), pivot);

                materialDefault = null;
            }

            var renderers = charInstance.GetComponentsInChildren<SkinnedMeshRenderer>();

            // Each renderer's material is captured after each new instance so the not-ready
            // material can be swapped back later.
            if (materialDefault == null)
            {
                materialDefault = System.Array.ConvertAll(renderers, r => r.material);
            }

            if (onLobby && renderers[0].material != materialDefault[0])
            {
                for (int i = 0; i < renderers.Length; i++)
                    renderers[i].material = materialDefault[i];
            }
            else if(!onLobby && renderers[0].material != materialNotReady)
            {
                foreach (var renderer in renderers)
                    renderer.material = materialNotReady;
            }

            int skinID = player.CustomProperties.ContainsKey(Lobby.KEY_SKIN) ? (int)player.CustomProperties[Lobby.KEY_SKIN] : -1;

            if(skinID != -1)
            {
                var skin = SkinDatabase.Instance.FindById(skinID);

                if(skin != null)
                {
                    skin.ApplyTexture(renderers);
                }
            }
        }

        lastCharacter = characterIndex;
    }

    /// <summary>
    /// Se atualizar e for a entrada desse jogador, atualizar as informações locais, caso tenha removido esse jogador, limpar entrada.
    /// </summary>
    public bool RemoveEntry(Photon.Realtime.Player otherPlayer, bool customRoom)
    {
        if (actorNumber == otherPlayer.ActorNumber)
        {
            Clear(customRoom);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Limpar informações do jogador atual.
    /// </summary>
    public void Clear(bool customRoom)
    {
        actorNumber = -1;

        entryBackground.color = colorEmpty;

        foreach (var slot in runeSlots)
        {
            slot.sprite = emptyRuneSprite;
        }

        foreach (var item in characters)
        {
            item.SetActive(false);
        }

        // Restores the invite button or searching icon for the empty slot according to the room
        // type.
        SetCustomRoomVisual(customRoom);

        textNickname.text = "";
        nicknameHUD.PopOut();

        if (charInstance != null)
        {
            Destroy(charInstance);
            charInstance = null;
        }

        // Reset so the next SetPlayer always creates a new model.
        lastCharacter = -1;
    }

    /// <summary>
    /// Quando possuir uma sala customizada habilitar os botões de convite.
    /// </summary>
    public void SetCustomRoomVisual(bool customRoom)
    {
        buttonInvite.gameObject.SetActive(customRoom);
        iconSearching.SetActive(!customRoom);
    }

    public void ToggleButtonInvite(bool value)
    {
        buttonInvite.gameObject.SetActive(value);
    }

    /// <summary>
    /// Chamado sempre que o update de propriedades de jogador acontece.
    /// </summary>
    public bool RefreshEntry(Photon.Realtime.Player target)
    {
        if (actorNumber == target.ActorNumber)
        {
            SetPlayer(target);
            return true;
        }

        return false;
    }

}
