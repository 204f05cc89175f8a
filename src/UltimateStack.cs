/*
 * Keeps a stack of profile objects where only the most recently added one is visible. Removing a
 * profile shows whichever one is last in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UltimateStack : MonoBehaviour
{
    private List<GameObject> profilesAtivos;

    private void Awake()
    {
        profilesAtivos = new List<GameObject>();
    }
    
    public void AddProfile(GameObject newProfile){
        profilesAtivos.Add(newProfile);

        // Hides every listed profile, the new one included, before showing the new one alone.
        foreach (GameObject profile in profilesAtivos){
            if(profile.activeInHierarchy){
                profile.SetActive(false);
            }
        }

        newProfile.SetActive(true);
    }

    public void RemoveProfile(GameObject profile){

        // List.Remove drops only the first match, so a profile added twice stays once.
        profilesAtivos.Remove(profile);

        profile.SetActive(false);
        
        // With an empty list nothing is shown.
        if(profilesAtivos.Count > 0){
            GameObject last = profilesAtivos[profilesAtivos.Count - 1];
            last.SetActive(true);
        }
    }
}
