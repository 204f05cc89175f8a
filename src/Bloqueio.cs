/*
 * A purchasable barrier that opens a new area. Awake collects the spawn points under the main and
 * alternative region parents, plus the Posicionamento components. Comprar opens the passage
 * locally when offline, or by RPC on every client when online. LiberarPassagem picks which region
 * to open, moves or animates the barrier away, and hands that region's spawn points and the
 * positionings to InimigoManager. Objects listed for toggling are hidden in Start and shown when
 * their region opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Analytics;
using Photon.Pun;

public class Bloqueio : ItemPartida
{
    [Header("Spawn")]
    [Tooltip("Parent dos pontos de spawn da regiao")]
    public Transform regiao;
    public bool checarAlternativo = false;
    [Tooltip("Caso esteja ativado, liberar regiao alternativa")]
    public GameObject bloqueioAlternativo;
    [Tooltip("Parent dos pontos de spawn da regiao alternativa")]
    public Transform regiaoAlternativa;
    private Transform[] pontosSpawnRegiao;
    private Transform[] pontosSpawnAlternativo;


    private Animator anim;
    [Header("Animacao")]
    public bool bloqueioAnimado;
    [Header("Posicionamentos")]
    public Transform parentPosicionamentos;
    private Posicionamento[] posicionamentos;
    [Header("Habilitar ao desbloquear")]
    public GameObject[] toggleAoDesbloquear;
    public GameObject[] toggleAoDesbloquearAlt;

    [Header("Screen Shake")]
    public ScreenShake bloqueioScreenShake;

    protected override void Awake() {
        // The inspector price is doubled once per instance, before base.Awake, so any use of preco
        // inside base.Awake sees the doubled value.
        this.preco *= 2;
        base.Awake();

        if(this.regiao != null) {
            // Child 0 of the region is skipped and children 1 to n-1 become spawn points, so 5
            // children give 4 points; the region needs at least one child.
            this.pontosSpawnRegiao = new Transform[this.regiao.childCount-1];
            for(int i =0; i< pontosSpawnRegiao.Length; i++) {
                this.pontosSpawnRegiao[i] = this.regiao.GetChild(i+1).GetComponent<Transform>();
            }
        }
        if(this.regiaoAlternativa != null) {
            this.pontosSpawnAlternativo = new Transform[this.regiaoAlternativa.childCount-1];
            for(int i =0; i< pontosSpawnAlternativo.Length; i++) {
                this.pontosSpawnAlternativo[i] = this.regiaoAlternativa.GetChild(i+1).GetComponent<Transform>();
            }
        }
        if(this.bloqueioAnimado == true) {
            this.anim = GetComponent<Animator>();
        }

		if(this.parentPosicionamentos != null) {
			// Unlike the regions, every child is taken here, and a child without Posicionamento
			// leaves a null slot.
			this.posicionamentos = new Posicionamento[this.parentPosicionamentos.childCount];
			for(int i = 0; i < posicionamentos.Length; i ++) {
				this.posicionamentos[i] = this.parentPosicionamentos.GetChild(i).GetComponent<Posicionamento>();
			}
		}
    }
    protected override void Start()
    {
        Idioma.OnIdiomaAlterado += AtualizarNome;
        GameManager.OnBuyAction += OnBuyPressed;
        // Unlock objects start hidden so they appear only once their region is opened.
        if (toggleAoDesbloquear != null)
        {
            foreach (GameObject obj in toggleAoDesbloquear)
            {
                obj.SetActive(false);
            }   
        }
        if (toggleAoDesbloquearAlt != null)
        {
            foreach (GameObject obj in toggleAoDesbloquearAlt)
            {
                obj.SetActive(false);
            }
        }
    }
    
    public override void Comprar() {
        if (PhotonNetwork.OfflineMode)
        {
            LiberarPassagem();
        }
        else
        {
            // Online, every client runs LiberarPassagem through this object's PhotonView, so each
            // one updates spawns and visuals and sends its own analytics event.
            this.GetComponent<PhotonView>().RPC(nameof(LiberarPassagem), RpcTarget.All);
        }
    }

    [PunRPC]
    private void LiberarPassagem() {
        GameManager.Instance.AddBloqueioLiberado();
        Transform[] pontosSpawn;
        // The alternative region is chosen only when checarAlternativo is on and the alternative
        // barrier is active with its NavMeshObstacle enabled; otherwise the main region opens.
        if(this.checarAlternativo && this.bloqueioAlternativo.activeInHierarchy && this.bloqueioAlternativo.GetComponent<NavMeshObstacle>().enabled) {
            pontosSpawn = this.pontosSpawnAlternativo;
            HabilitarGameObjects(true);
        }
        else{
            pontosSpawn = this.pontosSpawnRegiao;
            HabilitarGameObjects(false);
        }
        
        if(this.bloqueioAnimado == false) {
            // A non-animated barrier is moved far below the level at once and deactivated three
            // seconds later through Invoke by method name.
            this.transform.position = new Vector3(0, -50, 0);
            Invoke("Desativar", 3);
        }
        else {
            this.anim.SetTrigger("Liberar");
        }
        this.bloqueioScreenShake.ShakeOnce();
        InimigoManager.Instance.AddSpawns(pontosSpawn);
		// Positionings are handed over only when a parent for them was assigned.
		if(posicionamentos != null) {
            InimigoManager.Instance.AddPosicionamentos(this.posicionamentos);
        }

		string eventName= "BloqueioLiberado";
		var eventData = new Dictionary<string, object>
		{
			{"nome",this.gameObject.name},
			{"round",RoundManager.Instance.roundAtual},
			{"mapa",GameManager.Instance.nomeMapa}
		};
		Analytics.CustomEvent(eventName, eventData);
    }

    private void Desativar() {
        this.gameObject.SetActive(false);
    }

    private void HabilitarGameObjects(bool regiaoAlt)
    {
        GameObject[] objetos = this.toggleAoDesbloquear;
        if (regiaoAlt)
        {
            objetos = this.toggleAoDesbloquearAlt;
        }

        if (objetos != null)
        {
            for (int i = 0; i < objetos.Length; i++)
            {
                // Null entries are skipped and objects that are already active are left alone.
                if (objetos[i] != null && !objetos[i].activeSelf)
                {
                    objetos[i].SetActive(true);
                }
            }
        }
    }
    
    /// <summary>
    /// Removes the two static handlers that Start added, so the static events no longer point at
    /// this destroyed object.
    /// </summary>
    protected override void OnDestroy() {
        Idioma.OnIdiomaAlterado -= AtualizarNome;
        GameManager.OnBuyAction -= OnBuyPressed;
    }
}
