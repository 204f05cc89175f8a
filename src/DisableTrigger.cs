/*
 * Exposes one public method that deactivates this component's own GameObject.
 */
using UnityEngine;

public class DisableTrigger : MonoBehaviour
{
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }
}
