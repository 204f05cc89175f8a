using System;
using UnityEngine;

/// <summary>
/// Fixed-step timer driven from a MonoBehaviour's Update: each Update adds the unscaled frame time (it runs while paused) and calls
/// back once for every whole step elapsed, passing the step. The remainder carries over.
/// </summary>
public class CustomFixedUpdate
{
    private readonly float timeStep;
    private readonly Action<float> callback;
    private float acumulado;

    public CustomFixedUpdate(float timeStep, Action<float> callback)
    {
        this.timeStep = timeStep;
        this.callback = callback;
    }

    public void Update()
    {
        acumulado += Time.unscaledDeltaTime;
        while (acumulado >= timeStep)
        {
            acumulado -= timeStep;
            callback(timeStep);
        }
    }
}
