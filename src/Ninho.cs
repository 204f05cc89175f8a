/*
 * Runs a nest that spawns enemies every tempoSpawn seconds and loses health every half second, so
 * it runs out of health after about permanencia seconds, with a health bar showing. Offline,
 * spawns come from a local EZObjectPool; online, only the master client creates room objects
 * through Photon. Its timers stop while the game is paused or the player is dead.
 */
using EZObjectPools;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class Ninho : MonoBehaviour
{
    [Header("Ninho")]
    public float permanencia = 10; // Quantos segundos antes do ninho desaparecer
    public float tempoSpawn = 0.15f;
    public GameObject inimigo;

    [Header("Visual")]
    public GameObject canvas;
    public Slider vidaSlider;

    private float timerSpawn;
    private float timerDano;
    private int danoPorInteracao;

    private VidaInimigo vida;
    private EZObjectPool poolInimigos;

    private bool primeiroEnable = true;

    private void Awake()
    {
        vida = GetComponent<VidaInimigo>();
    }

    private void Start()
    {
        if (!PhotonNetwork.OfflineMode)
            return;

        // Pool size follows InimigoManager's MaxFilhotes; online spawns go through Photon instead.
        poolInimigos = EZObjectPool.CreateObjectPool(inimigo, inimigo.name, InimigoManager.Instance.MaxFilhotes, false, true, true);
    }

    private void Update()
    {
        if (GameManager.JogoPausado)
            return;

        // Timers run on every client, but Spawnar returns early unless this client is master.
        if (!GameManager.jogadorMorto)
        {
            timerDano += Time.deltaTime;
            timerSpawn += Time.deltaTime;

            // Spawnar inimigo a cada X segundos
            if (timerSpawn >= tempoSpawn)
            {
                timerSpawn = 0;
                Spawnar();
            }

            // Levar dano a cada X segundos
            if (timerDano >= 0.5f)
            {
                timerDano = 0;
                // Two hits a second of danoPorInteracao drain the full health in about permanencia
                // seconds.
                vida.LevarDanoSemEfeito(danoPorInteracao, Score.NINGUEM);
            }

            AtualizarCanvas();
        }
    }

    private void Spawnar()
    {
        if (!PhotonNetwork.IsMasterClient)
            return;

        // InimigoManager decides whether another spawn is allowed.
        if (InimigoManager.Instance.PodeSpawnarFilhote())
        {
            // The sound plays only when the pool yields an object.
            if (PhotonNetwork.OfflineMode && poolInimigos.TryGetNextObject(transform.position, transform.rotation))
            {
                SoundManager.Instance.PlaySFXAt(SFXType.BugNestSpawn, transform.position, 1f, 1f, 0.1f, 1f, 1.5f);
            }
            else if (!PhotonNetwork.OfflineMode)
            {
                object[] instanceData = InimigoManager.Instance.GetInstantiateData();
                // Room objects belong to the room rather than to this client; instanceData becomes
                // the spawned object's instantiation data.
                PhotonNetwork.InstantiateRoomObject(inimigo.name, transform.position, transform.rotation, 0, instanceData);
            }
        }
    }

    private void AtualizarCanvas()
    {
        if (vida.vidaAtual > 0)
        {
            vidaSlider.value = vida.vidaAtual;
        }
        else
        {
            // Hides the bar once health reaches zero.
            canvas.SetActive(false);
        }
    }

    private void OnEnable()
    {
        if (RoundManager.Instance != null)
        {
            timerSpawn = 0;
            timerDano = 0;

            vidaSlider.maxValue = RoundManager.Instance.VidaInimigo * vida.vidaMaximaMult;
            vidaSlider.value = vidaSlider.maxValue; 

            // Full health is split across permanencia times 2 half-second hits: a maximum of 100
            // with permanencia 10 gives 5 per hit over 20 hits.
            danoPorInteracao = Mathf.RoundToInt(vidaSlider.maxValue / (permanencia * 2f));

            // The bar is turned toward the camera once per enable, not every frame.
            canvas.transform.LookAt(Camera.main.transform);
            canvas.SetActive(true);

            // The first offline enable plays no sound.
            if (!primeiroEnable || !PhotonNetwork.OfflineMode)
            {
                SoundManager.Instance.PlaySFXAt(SFXType.BugNestAppear, transform.position, 1f, 1f, 0.1f, 1f, 2f);
            }
        }

        primeiroEnable = false;
    }
}
