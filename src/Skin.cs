using UnityEngine;

/// <summary>
/// Skin data loaded from JSON; a skin belongs to one character by index.
/// </summary>
[System.Serializable]
public class Skin
{
    /// <summary>
    /// The ID of the skin
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// The ID of the character that this skin applies to
    /// </summary>
    public int Character { get; set; }

    /// <summary>
    /// Amount of coins necessary to buy this skin
    /// </summary>
    public int Price { get; set; }

    /// <summary>
    /// Reference used to load the image from Assets/Resources/Skins
    /// </summary>
    public string Reference { get; set; }

    /// <summary>
    /// Color used as the emission color on top of the texture, written in Hex
    /// </summary>
    public string ColorCode { get; set; }

    /// <summary>
    /// Parameterless constructor used by JSON mapping; -1 marks no skin until ID is set.
    /// </summary>
    public Skin()
    {
        ID = -1;
    }

    public Skin(int id, int character, int price, string reference, string colorCode)
    {
        ID = id;
        Character = character;
        Price = price;
        Reference = reference;
        ColorCode = colorCode;
    }

    public Skin(Skin skin)
    {
        ID = skin.ID;
        Character = skin.Character;
        Price = skin.Price;
        Reference = skin.Reference;
        ColorCode = skin.ColorCode;
    }

    public void ApplyTexture(SkinnedMeshRenderer[] renderers)
    {
        // The emission map is optional and found by the "_emission" suffix on the same reference.
        Texture texture = Resources.Load<Texture>("Skins/" + Reference);
        Texture emissionMap = Resources.Load<Texture>("Skins/" + Reference + "_emission");

        foreach (SkinnedMeshRenderer renderer in renderers)
        {
            // Renderer.material makes a per-renderer instance, so other objects sharing the
            // material are unchanged.
            renderer.material.mainTexture = texture;
            renderer.material.SetTexture("_EmissionMap", emissionMap);

            if (emissionMap != null && ColorUtility.TryParseHtmlString(ColorCode, out Color color))
            {
                // Scaling by 8 pushes emission above 1 for HDR glow, e.g. 0.5 red becomes 4.
                color.r *= 8f;
                color.g *= 8f;
                color.b *= 8f;

                renderer.material.SetColor("_EmissionColor", color);
            }
            else
            {
                // Without an emission map or with an invalid hex code, emission is set to black.
                renderer.material.SetColor("_EmissionColor", Color.black);
            }
        }
    }
}
