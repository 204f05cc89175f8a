/*
 * Drives a player with a NavMeshAgent toward wherever the mouse is clicked on the ground, and
 * marks the player invincible. If the object has no agent, one is added and sized from
 * MovimentoJogador's speed. The animator's idle flag follows the agent's actual velocity.
 */
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class PlayerBot : MonoBehaviour
{
    MovimentoJogador playerMov;
    Animator playerAnim;
    NavMeshAgent nav;
    LayerMask maskGround;

    Vector3 destination;
    bool moving;

    void Awake()
    {
        maskGround = LayerMask.GetMask("Chao", "Atiravel");
        playerMov = GetComponent<MovimentoJogador>();
        playerAnim = GetComponent<Animator>();
        nav = GetComponent<NavMeshAgent>();

        if(nav == null) { AddNavMeshAgent(); }

        GetComponent<VidaJogador>().invencivel = true;
    }
    private void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray.origin, ray.direction,
                out RaycastHit hit, 100, maskGround))
            {
                destination = hit.point;
                moving = true;

                Debug.Log(hit.point);
                Debug.Log("Area: " + nav.areaMask);
            }
        }

        // The destination is set again every frame once a click has been made.
        if (moving) { nav.SetDestination(destination); }

        UpdateAnimations();
    }
    void AddNavMeshAgent()
    {
        nav = gameObject.AddComponent<NavMeshAgent>();
        nav.agentTypeID = 0;
        nav.speed = playerMov.velocidade;
        // Acceleration is ten times speed: velocidade 6 gives 60.
        nav.acceleration = playerMov.velocidade * 10;
        nav.stoppingDistance = 1.5f;
        nav.autoBraking = false;
        nav.radius = .7f;
        nav.height = 3;
        nav.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        nav.areaMask = 1;        // Area Walkable
    }
    void UpdateAnimations()
    {
        // A squared speed of 0.04 is a threshold of 0.2 units per second.
        playerAnim.SetBool("idle", (nav.velocity.sqrMagnitude <= .04f));
    }
}
