/*
 * Draws a sphere gizmo of radius raio in the editor, either at this object or at every Transform
 * returned by GetComponentsInChildren.
 */
using UnityEngine;

/// <summary>
/// Adiciona um Gismo de esfera em cada spawn point
/// </summary>
public class GizmosSpawn : MonoBehaviour
{
    public float raio = 0.5f;
    public Color corGizmos = Color.red;
    public enum Tipo { This, Children}
    public Tipo exibirEm = Tipo.Children;
    private void OnDrawGizmos()
    {
        Gizmos.color = corGizmos;

        switch (exibirEm)
        {
            case Tipo.This:
                Gizmos.DrawSphere(transform.position, raio);
                break;

            case Tipo.Children:
                // GetComponentsInChildren also returns this object's own Transform, so the parent
                // gets a sphere too.
                Transform[] hijos = gameObject.GetComponentsInChildren<Transform>();
                foreach (Transform c in hijos)
                {
                    Gizmos.DrawSphere(c.position, raio);
                }
                break;
        }
    }

   

}
