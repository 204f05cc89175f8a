// Stand-in for Unity's UnityEngine.AI (NavMeshAgent, NavMeshObstacle): the agent walks straight to its destination at its speed.
using System;

namespace UnityEngine.AI {
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour {
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f;
        public bool autoBraking = true, updateRotation = true, isOnOffMeshLink;
        public int agentTypeID, areaMask = -1;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get; private set; }
        [NonSerialized] bool temDestino;

        public bool SetDestination(Vector3 target) {
            destination = target;
            temDestino = true;
            return true;
        }

        // Teleports the agent to that point.
        public bool Warp(Vector3 newPosition) {
            transform.position = newPosition;
            return true;
        }

        void Update() {
            velocity = Vector3.zero;
            float dt = Time.deltaTime;
            if (!temDestino || dt <= 0f) return;
            // On the navmesh's surface: the agent walks the ground, whatever height its destination has.
            Vector3 falta = destination - transform.position;
            falta.y = 0;
            float resta = falta.magnitude - stoppingDistance;
            // Arrived (within float error of the stopping distance): stopped, as Unity's agent is.
            if (resta <= 1e-4f) return;
            Vector3 passo = falta.normalized * Math.Min(speed * dt, resta);
            transform.position += passo;
            velocity = passo / dt;
            if (updateRotation && passo.x * passo.x + passo.z * passo.z > 1e-10f) transform.rotation = Quaternion.LookRotation(new Vector3(passo.x, 0, passo.z));
        }

        // A disabled agent loses its path, as in Unity.
        void OnDisable() {
            temDestino = false;
            velocity = Vector3.zero;
        }
    }
}
