/*
 * Spawns player characters at spawn points, either offline or through Photon, and counts them.
 * Awake spawns the local character from the index saved in PlayerPrefs and passes that index on to
 * GameManager. AddPlayer stamps each object with a one-based player id equal to its spawn index
 * plus one. ReposicionarJogadores later turns that id back into the same spawn index to send
 * players home.
 */
using UnityEngine;
using Photon.Pun;

public class PlayerManager : MonoBehaviour {

    public static PlayerManager Instance;

    public Transform[] pontosSpawnJogador;
    public GameObject[] personagens;

    public const int MAX_PLAYERS = 4;

    public int MaxPlayers {
        get {
            return MAX_PLAYERS;
        }
    }

    public int TotalPlayers { get; private set; }

    public bool IsFull {
        get {
            return TotalPlayers == MAX_PLAYERS;
        }
    }

    private void Awake() {
        Instance = this;
        TotalPlayers = 0;
        
        int personagemIndex = PlayerPrefs.GetInt("personagemSelecionado");
        AddPlayer(personagemIndex);

        GameManager.personagemSelecionado = personagemIndex;
    }

    public IdentificadorPlayer AddPlayer(int indexNovoPersonagem) {
        TotalPlayers++;

        int indexPlayer = 0;

        if (GameManager.Instance != null) {
            indexPlayer = GameManager.Instance.indexUltimoJogadorAdd;
        }

        // Online, the actor number picks the slot and overrides GameManager's value: actor 1
        // spawns at point 0, actor 2 at point 1.
        if (!PhotonNetwork.OfflineMode) {
            indexPlayer = PhotonNetwork.LocalPlayer.ActorNumber - 1;
        }
            
        Transform spawn = pontosSpawnJogador[indexPlayer];
        GameObject obj;

        if (!PhotonNetwork.OfflineMode) {
            // PhotonNetwork.Instantiate takes the prefab's name rather than the object, so each
            // entry in personagens must be loadable by that name.
            obj = PhotonNetwork.Instantiate(personagens[indexNovoPersonagem].name, spawn.position, spawn.rotation, 0);
        } else {
            obj = Instantiate(personagens[indexNovoPersonagem], spawn.position, spawn.rotation);
        }

        IdentificadorPlayer identificador = obj.GetComponent<IdentificadorPlayer>();
        identificador.SetIdJogador(indexPlayer + 1);
        identificador.SetIdPersonagem(indexNovoPersonagem);

        obj.SetActive(true);

        return identificador;
    }

    public void ReposicionarJogadores() {
        foreach (IdentificadorPlayer identificador in GameManager.Instance.idJogadores) {
            if (identificador != null) {
                // Undoes the +1 applied in AddPlayer, so player id 1 goes back to spawn point 0.
                int index = identificador.IdJogador - 1;
                Transform spawn = pontosSpawnJogador[index];
                identificador.transform.position = spawn.position;
                identificador.transform.rotation = spawn.rotation;
            }
        }
    }
}
