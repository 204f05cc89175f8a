/*
 * Swaps the listed meshes to fade materials and turns off the listed colliders while any collider
 * tagged Player is inside this object's trigger, then restores both when the last one leaves.
 * Awake caches each mesh's starting material for that restore. The two blend-mode helpers rewrite
 * the cached materials in place, switching them between opaque and alpha-blended rendering.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script para conseguir ver o player através de um objeto (fog of war transparente quando dentro de uma parede)
/// </summary>
public class FadeMeshes : MonoBehaviour
{
    public MeshRenderer[] meshes;
    public Collider[] colliders;

    [Tooltip("Todas as meshes usarao o mesmo material de fade?")]
    public bool mesmoMaterial = false;
    /// <summary>
    /// With mesmoMaterial false, entry i is used for mesh i, so it needs at least as many entries
    /// as meshes; with it true, only element 0 is read.
    /// </summary>
    public Material[] materials;

    /// <summary>
    /// One entry is added per Player enter and one is removed per exit, so the effect lasts until
    /// every entry has left.
    /// </summary>
    private List<Transform> jogadoresDentro = new List<Transform>();
    private Material[] matOriginais;
    private bool estaTransparente;


    private void Awake()
    {
        // Reading .material gives each renderer its own instance, and that reference is what
        // OnTriggerExit puts back.
        matOriginais = new Material[meshes.Length];

        for (int i = 0; i < meshes.Length; i++)
        {
            matOriginais[i] = meshes[i].material;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            jogadoresDentro.Add(other.transform);
            // Only the first entering player swaps materials; later ones just join the list.
            if (!estaTransparente)
            {
                estaTransparente = true;

                if (mesmoMaterial == false)
                {
                    for (int i = 0; i < meshes.Length; i++)
                    {
                        meshes[i].material = materials[i];
                    }
                }
                else
                {
                    for (int i = 0; i < meshes.Length; i++)
                    {
                        meshes[i].material = materials[0];
                    }
                }

                // A null colliders array is skipped.
                if(colliders != null)
                {
                    for(int i = 0; i < colliders.Length; i++)
                    {
                        colliders[i].enabled = false;
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            jogadoresDentro.Remove(other.transform);
            if (jogadoresDentro.Count == 0)
            {
                estaTransparente = false;
                for (int i = 0; i < meshes.Length; i++)
                {
                    meshes[i].material = matOriginais[i];
                }

                if (colliders != null)
                {
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        colliders[i].enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets alpha blending (SrcAlpha, OneMinusSrcAlpha), turns depth writes off and moves each
    /// cached material to render queue 3000.
    /// </summary>
    private void SetMaterialTransparent()
    {
        for (int i = 0; i < matOriginais.Length; i++)
        {
            matOriginais[i].SetFloat("_Mode", 2);
            matOriginais[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            matOriginais[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            matOriginais[i].SetInt("_ZWrite", 0);
            matOriginais[i].DisableKeyword("_ALPHATEST_ON");
            matOriginais[i].EnableKeyword("_ALPHABLEND_ON");
            matOriginais[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
            matOriginais[i].renderQueue = 3000;
        }
    }

    private void SetMaterialOpaque()
    {
        for (int i = 0; i < matOriginais.Length; i++)
        {
            matOriginais[i].SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
            matOriginais[i].SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
            matOriginais[i].SetInt("_ZWrite", 1);
            matOriginais[i].DisableKeyword("_ALPHATEST_ON");
            matOriginais[i].DisableKeyword("_ALPHABLEND_ON");
            matOriginais[i].DisableKeyword("_ALPHAPREMULTIPLY_ON");
            // A value of -1 hands the render queue back to the shader's default.
            matOriginais[i].renderQueue = -1;
        }
    }
}
