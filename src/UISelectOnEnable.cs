/*
 * Moves EventSystem selection to selectable each time this component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISelectOnEnable : MonoBehaviour
{
    public GameObject selectable;

    //On Enable
    void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(selectable);
    }
}
