/*
 * Sets particle lifetime to dist / speed so particles travel exactly dist: dist 50 at speed 100
 * gives 0.5 seconds.
 */
using UnityEngine;

public class EffectTracer : MonoBehaviour
{
    public ParticleSystem particle;

    public float speed = 100.0f;
    public void DoEffect(float dist)
    {
        ParticleSystem.MainModule particleMain = particle.main;
        particleMain.startSpeed = speed;
        particleMain.startLifetime = dist / speed;
    }
}
