/*
 * Paints this player's character meshes with a skin once, at start. For the local player, it
 * applies the first equipped skin from the save data whose character matches idPersonagem. For a
 * remote player, it reads a skin ID from the owner's Photon custom properties under Lobby.KEY_SKIN
 * and looks it up in SkinDatabase. If there is no match, no ID or no such skin, the materials are
 * left unchanged.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class PlayerSkin : MonoBehaviour
{
    private void Start()
    {
        IdentificadorPlayer idPlayer = GetComponent<IdentificadorPlayer>();
        PhotonView view = GetComponent<PhotonView>();

        SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

        if (IdentificadorPlayer.IsMine(idPlayer.IdJogador))
        {
            var skins = SaveManager.Instance.GetEquippedSkins();

            if (skins.Count == 0)
            {
                return;
            }

            foreach (Skin skin in skins)
            {
                if (skin.Character == idPlayer.idPersonagem)
                {
                    skin.ApplyTexture(renderers);
                    return;
                }
            }
        }
        else
        {
            Player player = view.Owner;

            // -1 stands for "no skin" when the owner never set the property; SkinDatabase.FindById
            // would also return null for it.
            int id = player.CustomProperties.ContainsKey(Lobby.KEY_SKIN) ? (int)player.CustomProperties[Lobby.KEY_SKIN] : -1;

            if (id != -1)
            {
                Skin skin = SkinDatabase.Instance.FindById(id);

                if (skin == null)
                {
                    return;
                }

                skin.ApplyTexture(GetComponentsInChildren<SkinnedMeshRenderer>());
            }
        }
    }
}
