/*
 * Handles enemy health. A damage request is applied locally when offline or sent by RPC to all
 * clients, and each copy subtracts life, flashes a damage material, shakes, awards score and runs
 * death handling once life reaches zero or below. Death stops movement, optionally waits for an
 * animation, disables colliders, plays a sound and a HUD line, awards score and loot, and informs
 * InimigoManager; only the master client spawns the dropping. Instances are reused: OnEnable
 * restores life from the round's value, colliders and damaged meshes, then registers the enemy
 * with InimigoManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using DG.Tweening;

public class VidaInimigo : MonoBehaviour
{
    public float vidaMaximaMult = 1f; //Multiplicador utilizado em relacao a vida maxima do round atual
    private int vidaMaxima;         //Calculada a partir do multiplicador
    public int vidaAtual;            
    public int pontuacao = 20;       //Reconpensa de score em caso de morte do inimigo
    [HideInInspector]
    public bool estaMorto;

    public bool usarDelay;          //Caso o inimigo possua animação definir como true    
    public bool comunicarInimigoMorto = true;
    public float delayDestruicao;

    public GameObject coco;         //Referência utilizado caso o inimigo seja pomba
    public bool pombaFilhote;
    [Header("Audio")]
    public float pitchPomba = 1f;
    public int clipIdMorte = 9;

    [Header("Visual")]
    [Tooltip("Material apresentado quando o inimigo recebe um dano")]
    public Material materialDano;
    public SkinnedMeshRenderer skinnedMeshRender;
    public MeshRenderer[] meshRenders;
    /// <summary>
    /// Original materials: index 0 holds the skinned mesh and index i+1 holds meshRenders[i];
    /// EfeitoDano restores from these.
    /// </summary>
    private Material[] materiais;
    public GameObject particulasHit;
    public float altura;
    public GameObject particulasMorto;
    public bool usaHUD = true;
    public Transform shakeTransform;
    public Vector3 inimigoHUDOffset = new Vector3(0, 3f, 0.56f);
    /// <summary>
    /// False while a shake tween runs, so hits do not stack shakes; the tween's completion and
    /// OnEnable set it back to true.
    /// </summary>
    private bool shakeReady = true;

    [Header("TriggerDanoRecebido")]
    [Tooltip("Meshes que sera destruida quando atingir x vida")]
    public MeshRenderer[] meshesDanificadas;
    /// <summary>
    /// Parallel to meshesDanificadas: mesh i is hidden once life is at or below triggersVida[i], so
    /// this array needs at least as many entries.
    /// </summary>
    [Tooltip("Valor da vida que deve destruir as meshes")]
    public int[] triggersVida;

    [Header("Analytics")]
    public string nome = "Pomba";

    /// <summary>
    /// While a damage-over-time coroutine runs, further calls deal only their initial hit and start
    /// no second coroutine.
    /// </summary>
    private bool efeitoDanoTempo = false;
    private Animator ani;
    private Collider[] colisores;
    private LootDrop loot;
    private Rigidbody rigidInimigo;
    private GameObject efeitoInstancia;
    private MovimentoInimigo movimentoInimigo;
    private EZObjectPools.EZObjectPool poolParticulasHit, poolParticulasMorto;
    private GameObject inimigoHUD;

    private PhotonView photonView;

    /// <summary>
    /// Lets offline mode skip the very first OnEnable.
    /// </summary>
    private bool primeiroEnable = true;
    public int ID { get; private set; }

    void Awake()
    {
        this.ani = GetComponent<Animator>();
        this.colisores = GetComponents<Collider>();
        this.loot = GetComponent<LootDrop>();
        this.movimentoInimigo = GetComponent<MovimentoInimigo>();
        // One extra slot holds the skinned mesh at index 0. Reading .material gives each renderer
        // its own instance, so these are the exact materials to restore.
        this.materiais = new Material[meshRenders.Length+1];
        materiais[0] = skinnedMeshRender.material;
        for(int i = 0; i < meshRenders.Length; i++) {
            materiais[i+1] = meshRenders[i].material;
        }
        // Each enemy builds its own pools for hit and death particles from the assigned prefabs.
        poolParticulasHit = EZObjectPools.EZObjectPool.CreateObjectPool(particulasHit, particulasHit.name, 10, false, true, true);
        poolParticulasMorto = EZObjectPools.EZObjectPool.CreateObjectPool(particulasMorto, particulasMorto.name, 15, true, true, true);

        this.photonView = GetComponent<PhotonView>();
    }
    public void LevarDano(int dano, int idJogador)
    {
        if(PhotonNetwork.OfflineMode) {
            AplicarDano(dano, idJogador);
            return;
        }
        // Online, the damage is applied on every client by RPC, so life, effects and score change
        // everywhere; calling this from several clients for one hit would apply it several times.
        this.photonView.RPC("AplicarDano", RpcTarget.All, dano, idJogador);
    }
    
    [PunRPC]
    private void AplicarDano(int dano, int idJogador) {
        // A dead enemy ignores further hits, so there is no second death or score.
        if(this.estaMorto == true){
            return;
        }
        SoundManager.Instance.PlaySFXAt(7, transform.position, 1, 1, 0.1f, 1, 3f);
        if (shakeReady)
        {
            shakeReady = false;
            // Shake strength and vibrato grow with damage and are capped. 10 damage gives strength
            // 0.25 and vibrato 21, strength hits its 0.3 cap from about 13 damage, and vibrato
            // reaches 40 only at 200.
            shakeTransform.DOShakePosition(0.15f, Mathf.Min(0.05f + dano * 0.02f, 0.3f), Mathf.Min(Mathf.RoundToInt(20 + dano * 0.1f), 40), 90, false, true).OnComplete(() =>
            {
                shakeReady = true;
            });
        }
        this.vidaAtual -= dano;
        StartCoroutine(EfeitoDano());
        // A killing hit scores through Morrer instead of the 10-point reward given for surviving
        // hits.
        if (this.vidaAtual <= 0)
        {
            Morrer(true, idJogador);
        }
        else
        {   
            Score.Instance.AddScore(10, idJogador, true);
        }
        // Each damaged mesh still shown is hidden once life drops to its threshold. For example,
        // thresholds {50, 20} and life falling from 60 to 15 hide both meshes in one hit.
        if (this.meshesDanificadas != null){
            for(int i=0; i<meshesDanificadas.Length;i++){
                if(this.meshesDanificadas[i].gameObject.activeSelf && this.vidaAtual <= this.triggersVida[i]){
                    DestruirMeshDanificada(i);
                }
            }
        }
    }

    public void LevarDano(int dano, RaycastHit hit, int idJogador)
    {
        if (PhotonNetwork.OfflineMode)
        {
            LevarDanoHit(dano,hit.point,hit.normal, idJogador);
            return;
        }
        this.photonView.RPC("LevarDanoHit", RpcTarget.All, dano, hit.point, hit.normal,idJogador);
    }

    [PunRPC]
    private void LevarDanoHit(int dano, Vector3 hitPoint, Vector3 hitNormal, int idJogador)
    {
        AplicarDano(dano, idJogador);
        // Hit particles appear on about 30% of hits, facing along the surface normal; each client
        // rolls on its own, so particles can differ between clients.
        if (Random.value <= 0.3)
        {
            poolParticulasHit.TryGetNextObject(hitPoint, Quaternion.LookRotation(hitNormal));
        }
    }

    /// <summary>
    /// Applies only locally, with no RPC, flash, shake or hit score; death passes false, so no
    /// points or loot are given.
    /// </summary>
    public void LevarDanoSemEfeito(int dano, int idJogador) {
        if(this.estaMorto == true){
            return;
        }
        this.vidaAtual -= dano;
        if (this.vidaAtual <= 0 ) {
            Morrer(false, idJogador);   
        }
    }

    public void LevarDanoPorTempo(int danoInicial, int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito, int idJogador) {
        // Only the owning client deals the initial and periodic damage, because LevarDano already
        // forwards it to everyone.
        if (IdentificadorPlayer.IsMine(idJogador))
        {
            LevarDano(danoInicial, idJogador);
        }

        // A second call while an effect runs deals the initial damage but neither restarts nor
        // extends the ticking.
        if (!this.efeitoDanoTempo)
        {
            this.efeitoDanoTempo = true;
            StartCoroutine(EfeitoDanoPorTempo(danoPorIteracao, iteracoes, tempoTotal, efeito, idJogador));
        } 
    }
    /// <summary>
    /// Life is zeroed and the enemy marked dead at once, even when the final death is delayed, so
    /// AplicarDano ignores later hits.
    /// </summary>
    [PunRPC]
    public void Morrer(bool ganharPontuacao, int idJogador){
        this.estaMorto = true;
        this.vidaAtual = 0;
        if (movimentoInimigo != null) {
           movimentoInimigo.ToggleMovimento(false, true);
        }
        if (!usarDelay) {
            MorrerFinal(ganharPontuacao, idJogador);
        } 
        else {
            StartCoroutine(MorrerComDelay(ganharPontuacao, idJogador));   
        }
        // The enemy leaves InimigoManager immediately, before any delayed MorrerFinal.
        if (PhotonNetwork.OfflineMode)
        {
            InimigoManager.Instance.RemoverInimigoSpawnado(this.transform, pombaFilhote);
        }
        else
        {
            InimigoManager.Instance.RemoverInimigoSpawnado(this.transform, this, pombaFilhote);
        }
    }

    IEnumerator MorrerComDelay(bool ganharPontuacao, int idJogador) {
        this.ani.speed = 1f;
        this.ani.SetBool("IsRunning", false);
        // During this wait the enemy is already marked dead and removed from the manager.
        yield return new WaitForSeconds(delayDestruicao);
        MorrerFinal(ganharPontuacao, idJogador);
    }

    private void MorrerFinal(bool ganharPontuacao, int idJogador) {
        // OnEnable turns the colliders back on when the object is reused.
        foreach(Collider col in colisores) {
            col.enabled = false;
        }
        SoundManager.Instance.PlaySFXAt(clipIdMorte, transform.position, 1f, pitchPomba, 0.1f, 1, 3f);
        ExibirFala();
        this.ani.speed = 1f;
        this.ani.SetTrigger("Die");
        // Score and loot come only from a scoring death; with comunicarInimigoMorto set, the
        // manager receives the points, or 0 for a non-scoring death.
        if (ganharPontuacao) {
            Score.Instance.AddScore(pontuacao, idJogador, true);
            this.loot.DroparItem(this.transform.position);
            if (comunicarInimigoMorto) {
                InimigoManager.Instance.InimigoMorto(pontuacao);
            }
        }
        else if(comunicarInimigoMorto) {
            InimigoManager.Instance.InimigoMorto(0);
        }
        //A partir daqui apenas quem iniciou a partida se encarregará de realizar as ações
        if (!PhotonNetwork.IsMasterClient) {
            return;
        }
        // A dropping is left only by enemies with a coco prefab and only when RoundManager.Cagar
        // allows it. Offline it is a plain Instantiate; online it is a room object.
        if (this.coco != null && RoundManager.Instance.Cagar){
            var position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            if (PhotonNetwork.OfflineMode)
            {
                Instantiate(this.coco, position, Quaternion.identity);
            }
            else
            {
                PhotonNetwork.InstantiateRoomObject(coco.name, position, Quaternion.identity);
            }
        }
    }

    public void EfeitosMorte()
    {
        // Death particles are placed altura above the enemy's pivot, and sound clip 10 plays at
        // the same point.
        var pos = new Vector3(transform.position.x, transform.position.y + this.altura, transform.position.z);
        this.poolParticulasMorto.TryGetNextObject(pos, Quaternion.identity);
        SoundManager.Instance.PlaySFXAt(10, pos, 1, 1, 0.15f, 1, 3f);
    }

    public void Destruir()
    {
        // Offline the object is only deactivated, so a later OnEnable can reset it; online it is
        // destroyed.
        if (PhotonNetwork.OfflineMode)
        {
            this.gameObject.SetActive(false);
            return;
        }
        Destroy(this.gameObject);
    }

    public void SetVidaMaxima() {
        // For example, a round life of 200 and a multiplier of 1.5 give 300, and current life
        // starts full.
        this.vidaMaxima = Mathf.RoundToInt(RoundManager.Instance.VidaInimigo * this.vidaMaximaMult);
        this.vidaAtual = this.vidaMaxima;
    }
    public IEnumerator EfeitoDano() {
        // Every renderer shows the damage material for 0.05 seconds, then gets its cached original
        // back by index; overlapping hits each run their own coroutine.
        this.skinnedMeshRender.material = this.materialDano;
        for(int i =0; i < meshRenders.Length; i++) {
            if(meshRenders[i] != null) {
                this.meshRenders[i].material = this.materialDano;
            }
        }
        
        yield return new WaitForSeconds(0.05f);
        this.skinnedMeshRender.material = this.materiais[0];
        for(int i =0; i < meshRenders.Length; i++) {
            if(meshRenders[i] != null) {
                this.meshRenders[i].material = this.materiais[i+1];
            }
        }
    }
    IEnumerator EfeitoDanoPorTempo(int danoPorIteracao, int iteracoes, float tempoTotal, GameObject efeito, int idJogador) {
        // The effect is parented to the enemy so it follows it, and it is destroyed when the
        // ticking ends or when OnEnable resets the enemy.
        this.efeitoInstancia = Instantiate(efeito, transform.position, efeito.transform.rotation, transform);
        // Ticks are spaced tempoTotal/iteracoes apart; for example, 3 seconds over 6 iterations
        // ticks every 0.5 seconds.
        float intervalo = tempoTotal / iteracoes;
        while (tempoTotal > 0)
        {
            yield return new WaitForSeconds(intervalo);
            // Ticking continues after death, but AplicarDano ignores that damage.
            if (IdentificadorPlayer.IsMine(idJogador))
            {
                LevarDano(danoPorIteracao, idJogador);
            }
            tempoTotal -= intervalo;
        }
        Destroy(this.efeitoInstancia);
        this.efeitoDanoTempo = false;
    }

    private void DestruirMeshDanificada(int index){
        SoundManager.Instance.PlaySFXAt(10, transform.position, 1, 1, 0.1f, 1, 1.5f);
        // Reuses the death-particle pool at the damaged mesh's position.
        this.poolParticulasMorto.TryGetNextObject(this.meshesDanificadas[index].transform.position, Quaternion.identity);
        this.meshesDanificadas[index].gameObject.SetActive(false);
    }

    private void ExibirFala()
    {
        // Takes a HUD object from the manager's shared pool and sets its defeat line; if the pool
        // gives none, nothing is shown.
        if (usaHUD && InimigoManager.Instance.PoolInimigoHUD.TryGetNextObject(transform.position + inimigoHUDOffset,
            Quaternion.identity, out this.inimigoHUD))
        {
            InimigoHUD inimigoHUDScript = this.inimigoHUD.GetComponent<InimigoHUD>();
            inimigoHUDScript.SetFalaDerrota();
        }
    }

    private void OnEnable() {
        // Offline, the first enable returns before any reset or registration with InimigoManager.
        if(PhotonNetwork.OfflineMode == true && primeiroEnable == true) {
            primeiroEnable = false;
            return;
        }
        // Reset runs only when a RoundManager exists, since SetVidaMaxima reads the round's life
        // value.
        if(RoundManager.Instance != null) {
            this.estaMorto = false;
            for(int i =0; i < colisores.Length; i++) {
                colisores[i].enabled = true;
            }
            for(int i=0; i < meshesDanificadas.Length; i++){
                this.meshesDanificadas[i].gameObject.SetActive(true);
            }
            SetVidaMaxima();
            if (shakeTransform != transform)
            {
                // A separate shake target is recentred so the next shake starts from its rest
                // position.
                shakeTransform.localPosition = Vector3.zero;
            }
            shakeReady = true;
            if (efeitoInstancia != null)
            {
                Destroy(efeitoInstancia);
            }
            efeitoDanoTempo = false;
        }
        
        if(PhotonNetwork.OfflineMode == true) {
            InimigoManager.Instance.AddInimigoSpawnado(this.transform, pombaFilhote);
        }
        else {
            // Online, the ID comes from element 1 of the instantiation data, which must exist and
            // hold an int, or the cast throws.
            this.ID = (int)this.photonView.InstantiationData[1];
            InimigoManager.Instance.AddInimigoSpawnado(this.transform, this, pombaFilhote);
        }
    }
}
