/*
 * Lets UI raycasts hit this graphic only while its GameObject is active.
 */
using UnityEngine;

public class IgnoreUiRaycastWhenInactive : MonoBehaviour, ICanvasRaycastFilter {
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        return gameObject.activeInHierarchy;
    }
}
