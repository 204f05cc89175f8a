using Photon.Pun;
using UnityEngine;

// This class is a component created for testing purposes.
// A lot of builds are needed, it is better to test with PhotonNetwork.OfflineMode = true.
// It is important to unset OfflineMode in other test scenes.
// Attach to some object in a scene to make it operate.
public class TestOffline : MonoBehaviour
{
    void Awake()
    {
        // Set in Awake so offline mode is active before other components' Start methods query
        // PhotonNetwork.
        PhotonNetwork.OfflineMode = true;
    }
}
