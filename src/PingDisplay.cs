/*
 * Shows the Photon round-trip time once per second, or "- ms" while disconnected; in offline mode
 * the object hides itself and no updates start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class PingDisplay : MonoBehaviour
{
    readonly string pingFormat = "{0} ms";
    public Text pingText;

    // Start is called before the first frame update
    void Start()
    {
        if (PhotonNetwork.OfflineMode)
        {
            gameObject.SetActive(false);
            return;
        }

        StartCoroutine(UpdateDisplay());
    }

    IEnumerator UpdateDisplay()
    {
        while(true)
        {
            if (PhotonNetwork.IsConnected)
            {
                pingText.text = string.Format(pingFormat, PhotonNetwork.NetworkingClient.LoadBalancingPeer.RoundTripTime);
            }
            else
            {
                pingText.text = string.Format(pingFormat, "-");
            }
            // The loop never exits on its own; it stops when the object is deactivated or
            // destroyed, which halts its coroutines.
            yield return new WaitForSeconds(1);
        }
    }
}
