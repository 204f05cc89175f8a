// Stand-in for PUN's SmoothSyncMovement utility: smooths remote movement, which needs no work with no remote clients.
namespace Photon.Pun.UtilityScripts {
    public class SmoothSyncMovement : UnityEngine.MonoBehaviour { }
}
