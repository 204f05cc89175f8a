/*
 * Puts a given sprite on the Image component of the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarJogador : MonoBehaviour 
{
    private Image imgAvatar;

    private void Awake()
    {
       imgAvatar = GetComponent<Image>();   
    }

    public void SetAvatar(Sprite avatar)
    {
        // Fetches the Image here too in case SetAvatar is called before Awake has run.
        if(imgAvatar == null)
        {
            imgAvatar = GetComponent<Image>();
        }

        imgAvatar.sprite = avatar;
    }
}
