/*
 * Loads the rune catalog in Awake from the Resources JSON file Runas/Runas. Queries return fresh
 * Runa copies, so setting properties on results leaves the stored entries unchanged. Queries give
 * complete results only after Awake has filled the list.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RunaDatabase : MonoBehaviour {

    JsonData runaData;
    List<Runa> database = new List<Runa> ();

    void Awake () {
        //Ler do Assets/Resources/Runas/Runas.json
        TextAsset jsonRunas = Resources.Load<TextAsset> ("Runas/Runas");
        runaData = JsonMapper.ToObject (jsonRunas.ToString ());
        PopularLista ();
    }

    void PopularLista () {
        for (int i = 0; i < runaData.Count; i++) {
            // Each array element is serialized back to JSON and mapped onto Runa's properties by
            // name.
            database.Add (JsonMapper.ToObject<Runa> (runaData[i].ToJson ()));
        }
    }

    public Runa FindById (int id) {
        // -1, the empty rune id, returns null without a search; an unknown id also returns null.
        if(id == -1)
        {
            return null;
        }
        else
        {
            foreach (Runa r in database)
            {
                if (r.ID == id)
                {
                    return new Runa(r);
                }
            }

            return null;
        }
    }

    public List<Runa> FindAll ()
    {
        List<Runa> runas = new List<Runa>();
        for(int i = 0; i < database.Count; i++)
        {
            runas.Add(new Runa(database[i]));
        }

        return runas;
    }

    public List<Runa> FindAllDesbloqueado ()
    {
        // Only the first permission entry is checked, and -1 (all characters) or 0 qualifies.
        List<Runa> runas = new List<Runa>();
        for(int i = 0; i < database.Count; i++)
        {
            //Essa runa, independente de seu preco, pode ser equipada desde o comeco do jogo
            if(database[i].Permissoes[0] == -1 ||  database[i].Permissoes[0] == 0)
            {
                runas.Add(new Runa(database[i]));
            }
        }

        return runas;
    }

    public List<Runa> FindByPermissao(int idPersonagem)
    {
        List<Runa> runas = new List<Runa>();
        for (int i = 0; i < database.Count; i++)
        {
            // Matches only the first permission entry, so a rune listing this character later in
            // Permissoes is left out.
            if (database[i].Permissoes[0] == idPersonagem)
            {
                runas.Add(new Runa(database[i]));
            }
        }

        return runas;
    }
}
