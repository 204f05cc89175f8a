/*
 * Projectile that moves straight along its forward axis at speed using its Rigidbody. On entering
 * any trigger it plays an impact sound, spawns a pooled hit particle and destroys itself;
 * otherwise it is destroyed after maxLifetime seconds.
 */
using UnityEngine;

public class ProjectileBattle : MonoBehaviour
{
    public float speed = 20;
    public float maxLifetime = 5;

    public GameObject hitParticle;

    private EZObjectPools.EZObjectPool poolHit;

    private void Awake()
    {
        poolHit = EZObjectPools.EZObjectPool.CreateObjectPool(hitParticle, hitParticle.name, 3, true, true, true);
    }

    void Start()
    {
        GetComponent<Rigidbody>().velocity = transform.forward * speed;

        Destroy(gameObject, maxLifetime);
    }

    private void OnTriggerEnter(Collider other)
    {
        SoundManager.Instance.PlaySFXAt(74, transform.position, 0.7f, 1, 0, 1, 2);
        poolHit.TryGetNextObject(transform.position, hitParticle.transform.rotation);
        Destroy(gameObject);
    }
}
