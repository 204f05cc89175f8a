/*
 * Persistent singleton that holds every skin definition. They are read once in Awake from the
 * Resources text asset Skins/Skins, each element of the JSON array mapped to a Skin by LitJson. A
 * later instance destroys its own GameObject, so only the first keeps the list. Every lookup
 * returns new Skin copies made with the copy constructor, so callers can change what they receive
 * without altering the stored definitions.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SkinDatabase : MonoBehaviour
{
    public static SkinDatabase Instance;

    private List<Skin> database = new List<Skin>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            JsonData skinData = JsonMapper.ToObject(Resources.Load<TextAsset>("Skins/Skins").ToString());
            for (int i = 0; i < skinData.Count; i++)
            {
                database.Add(JsonMapper.ToObject<Skin>(skinData[i].ToJson()));
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public Skin FindById(int id)
    {
        // -1 is the "no skin" ID used by callers such as PlayerSkin and GetEquippedSkinID, so it
        // returns null without a search.
        if (id == -1)
        {
            return null;
        }

        foreach (Skin skin in database)
        {
            if (skin.ID == id)
            {
                return new Skin(skin);
            }
        }

        return null;
    }

    public List<Skin> FindAll()
    {
        List<Skin> skins = new List<Skin>();

        for (int i = 0; i < database.Count; i++)
        {
            skins.Add(new Skin(database[i]));
        }

        return skins;
    }

    public List<Skin> FindAllUnlocked()
    {
        List<Skin> skins = new List<Skin>();

        for (int i = 0; i < database.Count; i++)
        {
            // Selection here is only by character 0; neither price nor the player's saved skins
            // are consulted.
            if (database[i].Character == 0)
            {
                skins.Add(new Skin(database[i]));
            }
        }

        return skins;
    }

    public List<Skin> FindByCharacter(int idCharacter)
    {
        List<Skin> skins = new List<Skin>();

        for (int i = 0; i < database.Count; i++)
        {
            if (database[i].Character == idCharacter)
            {
                skins.Add(new Skin(database[i]));
            }
        }

        return skins;
    }
}
