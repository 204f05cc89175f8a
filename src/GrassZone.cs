/*
 * Detects a player moving through a grass trigger volume and, each time they travel far enough,
 * plays a rustle sound and spawns pooled grass particles. In offline mode each such step may also
 * start a battle, after which the zone disables itself until BattleScene raises OnBattleEnded.
 */
using UnityEngine;

public class GrassZone : MonoBehaviour
{
    [Header("Visual")]
    public GameObject grassParticles;

    [Header("Params")]
    [Range(0, 100)]
    public float chanceToShow = 10;
    /// <summary>
    /// This is compared against a squared distance, so 5 means the player must move about 2.24
    /// units between shakes.
    /// </summary>
    public float posSqrDistance = 5;
    public Vector3 grassOffset = new Vector3(0, 1.5f, 0);

    [Header("Audio")]
    public float grassSFXMinDistance = 3;

    private EZObjectPools.EZObjectPool grassPool;

    /// <summary>
    /// Holds the player position of the last shake. It is also set on exit, so re-entering at the
    /// same spot does not shake until the player moves far enough.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;

    private void Awake()
    {
        grassPool = EZObjectPools.EZObjectPool.CreateObjectPool(grassParticles, grassParticles.name, 10, true, true, true);
    }

    void Start()
    {
        BattleScene.OnBattleEnded += OnBattleEnded;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (HasMoved(other.transform))
                ShakeGrass(other.transform);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            lastPosition = other.transform.position;
        }
    }

    private bool HasMoved(Transform player)
    {
        if (Mathf.Abs((player.position - lastPosition).sqrMagnitude) >= posSqrDistance)
        {
            lastPosition = player.position;
            return true;
        }

        return false;
    }

    private void ShakeGrass(Transform player)
    {
        SoundManager.Instance.PlaySFXAt(91, lastPosition, 1, 1, 0.15f, 1, grassSFXMinDistance);
        grassPool.TryGetNextObject(lastPosition + grassOffset, grassParticles.transform.rotation);
        // Battles only start in offline mode; online, a shake is only visual and audible.
        if (!Photon.Pun.PhotonNetwork.OfflineMode)
            return;
        // Random.Range with int arguments returns 0 to 99, so a chanceToShow of 10 matches 10 of
        // 100 values, a 10% chance.
        if (Random.Range(0, 100) < chanceToShow && BattleScene.Instance.IsReady && GameManager.Instance.ExisteJogadorVivo())
        {
            BattleScene.Instance.StartBattle(player);
            gameObject.SetActive(false);
        }
    }

    private void OnBattleEnded()
    {
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        BattleScene.OnBattleEnded -= OnBattleEnded;
    }
}
