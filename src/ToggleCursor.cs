/*
 * Sets the menu cursor texture, with offsetCursorMenu as its hotspot, in Awake. SetCursorDefault
 * restores the system cursor by passing a null texture.
 */
using UnityEngine;
public class ToggleCursor : MonoBehaviour
{
    public Texture2D cursorMenu;
    public Vector2 offsetCursorMenu;
    void Awake()
    {
        SetCursorMenu();
    }
    public void SetCursorDefault()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void SetCursorMenu()
    {
        Cursor.SetCursor(cursorMenu, offsetCursorMenu, CursorMode.Auto);
    }
}
