/*
 * Sets the attached Terrain's detail density from the vegetation quality setting in
 * Opcoes.Instance, at start and whenever the static OnTerrainApplied event fires.
 */
using UnityEngine;

public class TerrainOptions : MonoBehaviour
{
    private void Start()
    {
        Opcoes.OnTerrainApplied += SetQuality;
        SetQuality();
    }

    private void SetQuality()
    {
        float vegetationDensity;

        switch (Opcoes.Instance.VegetationQuality)
        {
            case 0:
                vegetationDensity = 0.25f;
                break;

            case 1:
                vegetationDensity = 0.5f;
                break;

            case 2:
                vegetationDensity = 1;
                break;

            // Values other than 0–2 fall back to 0.5, the same as level 1.
            default:
                vegetationDensity = 0.5f;
                break;
        }

        GetComponent<Terrain>().detailObjectDensity = vegetationDensity;
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into this destroyed component.
        Opcoes.OnTerrainApplied -= SetQuality;
    }
}
