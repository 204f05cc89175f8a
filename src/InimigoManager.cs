/*
 * Spawns and tracks enemies for each round, and keeps other clients in step with the master
 * client. The master runs a Spawnar timer that schedules itself again after each spawn. The timer
 * stops at maximoSimultaneo live enemies and InimigoMorto restarts it; when no enemies are alive
 * and TotalInimigos have spawned, the next round begins. Offline, enemies come from one pool per
 * enemy type. Online, they are room objects created with a speed and an ID, and they register
 * through AddInimigoSpawnado. The master streams each enemy's position and yaw by ID through
 * OnPhotonSerializeView, and other clients ease toward them in Update.
 */
using DG.Tweening;
using Photon.Pun;
using Photon.Realtime;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InimigoManager : MonoBehaviourPunCallbacks, IPunObservable
{
    public delegate void ActionMasterChanged();

    /// <summary>
    /// Raised only on the client that has just become master and only after spawning has resumed
    /// there, so listeners can take over master-side work.
    /// </summary>
    public static event ActionMasterChanged OnMasterChanged;

    /// <summary>
    /// Set to true in Start only when character 1 is selected; otherwise it stays false.
    /// </summary>
    public bool ResetarAtaqueOnEnter { get; set; }


    public Inimigo[] inimigos;
    /// <summary>
    /// Children of regiaoInicial, skipping its first child.
    /// </summary>
    private Transform[] pontosSpawn;

    public Transform regiaoInicial;

    /// <summary>
    /// Candidate spawn points; AddSpawns keeps each transform in it only once.
    /// </summary>
    private List<Transform> listaSpawn;
    /// <summary>
    /// Live enemy transforms known to this client; read by the aim query and used to size the sync
    /// arrays in GetEnemiesPosition.
    /// </summary>
    private HashSet<Transform> inimigosSpawnados;

    /// <summary>
    /// Spawns made this round, compared with RoundManager.TotalInimigos to tell when a round has
    /// finished spawning.
    /// </summary>
    private int nInimigosSpawnados = 0;

    /// <summary>
    /// Enemies currently alive; it goes up on spawn and down in InimigoMorto.
    /// </summary>
    private int inimigosAtual = 0;

    /// <summary>
    /// True while the spawn timer is stopped because the live count hit the cap; the next death
    /// clears it and restarts the timer.
    /// </summary>
    private bool esperandoMorrer = false;

    private const string tagInimigo = "Inimigo";

    /// <summary>
    /// Chase targets in the order they were added; the last entry is the current one.
    /// </summary>
    private List<Transform> filaPerseguindo;
    public Transform perseguindo;
    [HideInInspector]
    public bool perseguindoOutro;

    [HideInInspector]
    public Transform[] jogadores;
    private Ultimate[] ultimateJogadores;

    [HideInInspector]
    public List<Posicionamento> posicionamentos;

    [HideInInspector]
    public int nPombasGigante;

    /// <summary>
    /// 24 offline and 12 online, set in Awake.
    /// </summary>
    public int MaxFilhotes { get; private set; }
    private int nFilhotesSpawnados;

    public GameObject inimigoHUDTemplate;
    public EZObjectPools.EZObjectPool PoolInimigoHUD { get; set; }

    private EZObjectPools.EZObjectPool[] poolsInimigos;

    public static InimigoManager Instance;

    private Transform inimigoMaisProximo;
    private float menorDistanciaInimigo;
    private Vector3 origemAteAlvo;
    private float sqrMagnitudeInimigo;

    private RaycastHit miraHit;

    /// <summary>
    /// One row per enemy holding x, y, z and yaw. correctIDs holds the matching enemy ID at the
    /// same row index.
    /// </summary>
    private float[,] correctData;
    private int[] correctIDs;

    /// <summary>
    /// Next ID given out by GetNextId; ResetId wraps it back to 0 only once it has reached 99.
    /// </summary>
    private int currentID;

    /// <summary>
    /// Created only online, so the overloads that take a VidaInimigo rely on an online session.
    /// </summary>
    private Dictionary<int, VidaInimigo> vidaInimigosSpawnados;
    
    public float tempoSpawnRound = 3f;

    private Transform jogadorRefSpawn;

    /// <summary>
    /// The default is overwritten from RoundManager in StartSpawn and ResumeSpawn.
    /// </summary>
    private int maximoSimultaneo = 24;



    private void Awake()
    {
        Instance = this;

        inimigosAtual = 0;
        nInimigosSpawnados = 0;

        listaSpawn = new List<Transform>();
        posicionamentos = new List<Posicionamento>();

        inimigosSpawnados = new HashSet<Transform>();

        if (regiaoInicial != null)
        {
            // The first child is skipped: with 5 children there are 4 points, taken from children
            // 1 to 4.
            pontosSpawn = new Transform[regiaoInicial.childCount - 1];

            for (int i = 0; i < pontosSpawn.Length; ++i)
                pontosSpawn[i] = regiaoInicial.GetChild(i + 1).GetComponent<Transform>();
        }

        AddSpawns(pontosSpawn);

        // Sized by the maximum player count and filled by slot index in AddPlayer.
        ultimateJogadores = new Ultimate[PlayerManager.Instance.MaxPlayers];
        jogadores = new Transform[PlayerManager.Instance.MaxPlayers];

        perseguindo = null;
        filaPerseguindo = new List<Transform>();

        if (PhotonNetwork.OfflineMode)
        {
            // Offline there is one player: the first object tagged Player becomes slot 0 and the
            // spawn distance reference.
            ultimateJogadores[0] = GameObject.FindGameObjectsWithTag("Player")[0].GetComponent<Ultimate>();
            jogadores[0] = ultimateJogadores[0].transform;

            jogadorRefSpawn = jogadores[0];

            // Pools share their index with inimigos, so RoundManager.RandomInimigo picks both the
            // pool and the prefab.
            poolsInimigos = new EZObjectPools.EZObjectPool[inimigos.Length];
            for (int i = 0; i < inimigos.Length; ++i)
            {
                poolsInimigos[i] = EZObjectPools.EZObjectPool.CreateObjectPool(
                inimigos[i].prefab,
                inimigos[i].name,
                inimigos[i].poolSize,
                true,
                true,
                false);
            }
        }
        else
        {
            vidaInimigosSpawnados = new Dictionary<int, VidaInimigo>();
        }

        PoolInimigoHUD = EZObjectPools.EZObjectPool.CreateObjectPool(
            inimigoHUDTemplate,
            inimigoHUDTemplate.name,
            10,
            false,
            true,
            false);

        // The cap on pigeon chicks is halved online.
        MaxFilhotes = PhotonNetwork.OfflineMode ? 24 : 12;
    }

    private void Start()
    {
        if(GameManager.personagemSelecionado == 1)
            ResetarAtaqueOnEnter = true;
    }

    public void StartSpawn()
    {
        nInimigosSpawnados = 0;
        nPombasGigante = 0;

        maximoSimultaneo = RoundManager.Instance.MaxInimigosSimultaneos;

        ResetId();

        // Only the master client drives the spawn timer.
        if (PhotonNetwork.IsMasterClient)
        {
            // Only the master client drives the spawn timer; other clients learn of enemies
            // through AddInimigoSpawnado. A spawn still pending from the last round is dropped.
            CancelInvoke("Spawnar");
            Invoke("Spawnar", tempoSpawnRound);
        }
    }

    public void Spawnar()
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        // While the player is dead, nothing is rescheduled, so the spawn chain ends here.
        if (!GameManager.jogadorMorto)
        {
            if (nInimigosSpawnados < RoundManager.Instance.TotalInimigos)
            {
                Transform s = GetRandomSpawn();

                if (PhotonNetwork.OfflineMode)
                {
                    poolsInimigos[RoundManager.Instance.RandomInimigo].TryGetNextObject(s.position, s.rotation);
                }
                else
                {
                    // Each online enemy receives a random speed and a fresh ID as instantiation
                    // data.
                    object[] instanciacaoInimigos = GetInstantiateData();

                    PhotonNetwork.InstantiateRoomObject(
                        inimigos[RoundManager.Instance.RandomInimigo].prefab.name,
                        s.position,
                        s.rotation, 0, instanciacaoInimigos);
                }

                    

                inimigosAtual++;
                nInimigosSpawnados++;

                // With a cap of 24, the 24th live spawn sets esperandoMorrer instead of scheduling
                // another spawn, and the chain waits for a death.
                if (inimigosAtual == maximoSimultaneo)
                    esperandoMorrer = true;
                else
                    Invoke("Spawnar", RoundManager.Instance.TempoSpawnInimigo);
            }
        }
    }

    public Transform GetRandomSpawn()
    {
        Transform s;

        // Counts the picks made, so the search below gives up after 50 tries.
        int tentativas = 0;

        // Online, the distance reference is taken lazily from the first occupied player slot.
        if(!PhotonNetwork.OfflineMode && jogadorRefSpawn == null)
            SetJogadorRefRespawn();
        
        // Picks random points until one lies within 84 units of the reference player. After 50
        // failed picks, one more random point is used whatever its distance.
        do
        {
            s = listaSpawn[UnityEngine.Random.Range(0, listaSpawn.Count)];
            ++tentativas;

        } while (Vector3.Distance(s.transform.position, jogadorRefSpawn.position) > 84f
                && tentativas < 50);

        if (tentativas >= 50)
        {
            s = listaSpawn[UnityEngine.Random.Range(0, listaSpawn.Count)];
        }

        return s;
    }

    public void InimigoMorto(int pontuacao)
    {
        // Every connected player's Ultimate is credited with the kill score.
        for(int i = 0; i < ultimateJogadores.Length; ++i)
        {
            if (ultimateJogadores[i] != null)
                ultimateJogadores[i].InimigoMorto(pontuacao);
        }
        
        inimigosAtual--;

        // A round ends only when no enemy is alive and every enemy of the round has been spawned.
        if (inimigosAtual == 0 && nInimigosSpawnados == RoundManager.Instance.TotalInimigos)
        {
            RoundManager.Instance.StartNextRound();
            StartSpawn();
        }
        else
        {
            // Restarts the spawn chain that stopped at the simultaneous cap.
            if (esperandoMorrer)
            {
                esperandoMorrer = false;

                Invoke("Spawnar", RoundManager.Instance.TempoSpawnInimigo);
            }
        }
    }

    public void AddSpawns(Transform[] novosPontos)
    {
        foreach (Transform r in novosPontos)
        {
            if (!listaSpawn.Contains(r))
                listaSpawn.Add(r);
        }
    }

    public void SetPerseguindo(Transform perseguindo)
    {
        // A null argument drops the oldest entry, at index 0; the newest remaining entry then
        // becomes the target.
        if (perseguindo == null) // quer descolar de um morcego
        {
            filaPerseguindo.RemoveAt(0);

            AtualizarPerseguindo();
        }
        else
        {
            // A non-null target is appended and takes effect at once.
            filaPerseguindo.Add(perseguindo);

            this.perseguindo = perseguindo;
            perseguindoOutro = true;
        }  
    }

    private void AtualizarPerseguindo()
    {
        // The newest queued target wins; an empty queue clears the chase state.
        if(filaPerseguindo.Count > 0)
        {
            perseguindo = filaPerseguindo[filaPerseguindo.Count - 1];
            perseguindoOutro = true;
        }
        else
        {
            perseguindo = null;
            perseguindoOutro = false;
        }
    }

    public void CancelarPerseguir()
    {
        // Drops the newest entry, so the list must hold at least one, because List.RemoveAt throws
        // when the index is out of range.
        filaPerseguindo.RemoveAt(filaPerseguindo.Count - 1);

        AtualizarPerseguindo();
    }

    public void AddPlayer(Transform jogador, int indexJogador)
    {
        jogadores[indexJogador] = jogador;
        ultimateJogadores[indexJogador] = jogador.GetComponent<Ultimate>();
    }

    /// <summary>
    /// Appends the slots, so calling it twice with the same array adds the slots twice.
    /// </summary>
    public void AddPosicionamentos(Posicionamento[] posicionamentos)
    {
        for (int i = 0; i < posicionamentos.Length; i++)
            this.posicionamentos.Add(posicionamentos[i]);
    }

    /// <summary>
    /// Linear scan that stops at the first slot not marked as occupied.
    /// </summary>
    public bool ExistePosicionamentoLivre()
    {
        for (int i = 0; i < posicionamentos.Count; i++)
        {
            if (!posicionamentos[i].ocupado)
                return true;
        }

        return false;
    }

    public bool RestamSoPombasGigante()
    {
        // caso reste inimigos e eles são apenas pombas gigantes, ativar o escurecimento ao ver um
        if (inimigosAtual <= nPombasGigante && nInimigosSpawnados == RoundManager.Instance.TotalInimigos)
            return true;

        return false;
    }

#region Mecanica da miranca = Overboard

    //Esta função retorna o inimigo mais próximo que o jogador está olhando e atribui o valor em inimigoMaisProximo
    //Recebe como parametro o transform do jogador, a layermask para verificar se ele está olhando um inimigo e o alcance da mira;
    public Transform GetInimigoMaisProximo(Transform origem, LayerMask mascaraMira, float alcance)
    {
        // Only an enemy nearer than the best so far is ray-tested. The ray runs from the origin
        // toward it within alcance on mascaraMira. The hit collider only needs the Inimigo tag; it
        // does not have to belong to that enemy. The result is null when no ray qualifies.
        if (inimigosSpawnados.Count > 0)
        {
            inimigoMaisProximo = null;
            menorDistanciaInimigo = 0f;
            sqrMagnitudeInimigo = 0f;

            foreach (Transform a in inimigosSpawnados)
            {
                if (a != null)
                {
                    origemAteAlvo = a.position - origem.position;
                    sqrMagnitudeInimigo = origemAteAlvo.sqrMagnitude;

                    if (inimigoMaisProximo == null || sqrMagnitudeInimigo < menorDistanciaInimigo)
                    {
                        if (Physics.Raycast(origem.position, origemAteAlvo, out miraHit, alcance, mascaraMira) &&
                            miraHit.collider.CompareTag(tagInimigo))
                        {
                            inimigoMaisProximo = a;
                            menorDistanciaInimigo = sqrMagnitudeInimigo;
                        }
                    }
                }
            }

            return inimigoMaisProximo;
        }

        return null;
    }

#endregion

    public void AddInimigoSpawnado(Transform novoInimigo, bool pombaFilhote)
    {
        inimigosSpawnados.Add(novoInimigo);

        // Chicks are counted separately so PodeSpawnarFilhote can enforce MaxFilhotes.
        if (pombaFilhote)
        {
            nFilhotesSpawnados++;
        }
    }

    public void RemoverInimigoSpawnado(Transform inimigo, bool pombaFilhote)
    {
        inimigosSpawnados.Remove(inimigo);
        
        if (pombaFilhote)
        {
            nFilhotesSpawnados--;
        }
    }

    public bool PodeSpawnarFilhote()
    {
        return nFilhotesSpawnados < MaxFilhotes;
    }

    public int GetNextId()
    {
        // Post-increment: returns the current value, then advances it.
        return currentID++;
    }

    public void ResetId()
    {
        if(currentID >= 99)
            currentID = 0;
    }

    public void AddInimigoSpawnado(Transform novoInimigo, VidaInimigo vidaInimigo, bool pombaFilhote)
    {
        AddInimigoSpawnado(novoInimigo, pombaFilhote);

        // IDs must be unique among live enemies, because Dictionary.Add throws on a repeated key.
        vidaInimigosSpawnados.Add(vidaInimigo.ID, vidaInimigo);

        // Non-master clients never run Spawnar, so they mirror the master's counters here. Chicks
        // are left out of the round totals, and currentID advances to stay in step with the
        // master.
        if (!PhotonNetwork.IsMasterClient)
        {
            if(!pombaFilhote)
            {
                inimigosAtual++;
                nInimigosSpawnados++;
            }

            currentID++;
        }
    }

    public void RemoverInimigoSpawnado(Transform inimigo, VidaInimigo vidaInimigo, bool pombaFilhote)
    {
        RemoverInimigoSpawnado(inimigo, pombaFilhote);

        vidaInimigosSpawnados.Remove(vidaInimigo.ID);
    }

    public float GetRandomSpeed()
    {
        float vel = RoundManager.Instance.VelocidadeInimigo;
        // The chance of a boost is about 21%, since Range(0, 100) yields 0 to 99 and 0 to 20
        // qualifies. The divisor is 14 to 19. Example: base 10 with divisor 14 gives 10.714.
        vel += UnityEngine.Random.Range(0, 100) <= 20 ? vel / UnityEngine.Random.Range(14, 20) : 0;
        return vel;
    }

    private void SetJogadorRefRespawn()
    {
        // The first occupied slot becomes the spawn reference; with no players it is left
        // unchanged.
        for (int i = 0; i < jogadores.Length; ++i)
        {
            if(jogadores[i] != null)
            {
                jogadorRefSpawn = jogadores[i];
                return;
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Positions are written before IDs, and the reading branch must use the same order.
        if (stream.IsWriting)
        {
            stream.SendNext(GetEnemiesPosition());
            stream.SendNext(correctIDs);
        }
        else
        {
            RecieveEnemiesPosition((byte[])stream.ReceiveNext());
            correctIDs = (int[])stream.ReceiveNext();
        }
    }

    private void Update()
    {
        // Only non-master clients follow the master's streamed positions.
        if (!PhotonNetwork.IsMasterClient && !GameManager.gameOver)
        {
            UpdateEnemiesPosition();
        }
    }

    #region send equal positions with efficiency
    private byte[] GetEnemiesPosition()
    {
        // With no enemies, IDs are cleared and null is sent; clients then skip smoothing because
        // correctIDs arrives null.
        if (inimigosSpawnados.Count == 0)
        {
            correctIDs = null;
            return null;
        }

        // Rows are sized from inimigosSpawnados but filled from vidaInimigosSpawnados, skipping
        // null entries, so unfilled trailing rows keep ID -1, which no enemy has: clients skip them.
        correctData = new float[inimigosSpawnados.Count, 4];
        correctIDs = new int[inimigosSpawnados.Count];
        Array.Fill(correctIDs, -1);

        int i = 0;

        foreach (var inimigo in vidaInimigosSpawnados)
        {
            if (inimigo.Value == null)
                continue;

            correctData[i, 0] = inimigo.Value.transform.position.x;
            correctData[i, 1] = inimigo.Value.transform.position.y;
            correctData[i, 2] = inimigo.Value.transform.position.z;
            correctData[i, 3] = inimigo.Value.transform.rotation.eulerAngles.y;
            correctIDs[i] = inimigo.Value.ID;
            i++;
        }

        return SendMap.Serialize(correctData);
    }

    private void RecieveEnemiesPosition(byte[] dataSerialized)
    {
        // A null payload keeps the previous correctData; correctIDs is still replaced by the
        // caller.
        if (dataSerialized == null)
            return;

        correctData = SendMap.Deserialize<float[,]>(dataSerialized);
    }

    private void UpdateEnemiesPosition()
    {
        if (correctData == null || correctIDs == null)
            return;

        int length = correctData.GetLength(0);

        for (int i = 0; i < length; ++i)
        {
            // Skips rows whose ID is -1 or belongs to an enemy not yet registered on this client.
            if (!vidaInimigosSpawnados.ContainsKey(correctIDs[i]))
                continue;

            Transform inimigo = vidaInimigosSpawnados[correctIDs[i]].transform;

            Vector3 targetPos = new Vector3(correctData[i, 0], correctData[i, 1], correctData[i, 2]);

            // Only yaw is synced; the local x and z angles are kept.
            Vector3 targetRot = inimigo.rotation.eulerAngles;
            targetRot.y = correctData[i, 3];
            Quaternion finalRot = Quaternion.Euler(targetRot);

            // Each frame closes about deltaTime × 10 of the remaining gap, roughly 17% at 60
            // frames per second.
            inimigo.position = Vector3.Lerp(inimigo.position, targetPos, Time.deltaTime * 10f);
            inimigo.rotation = Quaternion.Lerp(inimigo.rotation, finalRot, Time.deltaTime * 10f);
        }
    }
    #endregion

    public object[] GetInstantiateData()
    {
        return new object[]
        {
            GetRandomSpeed(),
            GetNextId()
        };
    }

    public object[] GetInstantiateBombData()
    {
        // Random.Range with ints yields -2 to 1 for x and z, and 3 to 5 for the factor. Example:
        // (-2, 2, 1) × 3 gives (-6, 6, 3).
        var force = new Vector3(UnityEngine.Random.Range(-2, 2), 2, UnityEngine.Random.Range(-2, 2)) * UnityEngine.Random.Range(3, 6);

        return new object[]
        {
            force
        };
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        // Only the client that became master acts, and nothing happens after game over.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
            
        if (GameManager.gameOver)
        {
            return;
        }

        ResumeSpawn();

        OnMasterChanged?.Invoke();
    }

    private void ResumeSpawn()
    {
        // Applies the same decisions as InimigoMorto: end the round, wait at the cap, or restart
        // the spawn timer.
        maximoSimultaneo = RoundManager.Instance.MaxInimigosSimultaneos;

        if (inimigosAtual == 0 && nInimigosSpawnados == RoundManager.Instance.TotalInimigos)
        {
            RoundManager.Instance.StartNextRound();
            StartSpawn();
        }
        else
        {
            if (inimigosAtual == maximoSimultaneo)
                esperandoMorrer = true;
            else
                Invoke("Spawnar", RoundManager.Instance.TempoSpawnInimigo);
        }
    }

    public void RemovePlayer(int indexPlayer)
    {
        jogadores[indexPlayer] = null;
        ultimateJogadores[indexPlayer] = null;

        // The master re-picks the spawn reference, so a departed reference player is replaced by
        // the first occupied slot.
        if (PhotonNetwork.IsMasterClient)
            SetJogadorRefRespawn();
    }

    public override void OnLeftRoom()
    {
        // Disabling stops Update from smoothing enemies after leaving the room.
        enabled = false;
    }
}
