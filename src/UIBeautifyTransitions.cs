/*
 * Runs stored UnityEvents by array index, or by the first entry whose name matches exactly.
 */
using UnityEngine;

public class UIBeautifyTransitions : MonoBehaviour
{
    public UIBeautifyEvent[] transitions;

    public void StartTransition (int id)
    {
        transitions[id].action.Invoke();
    }

    public void StartTransition(string name)
    {
        for (int i = 0; i < transitions.Length; i++)
        {
            if(transitions[i].name.Equals(name))
            {
                StartTransition(i);
                // Stops at the first match; a name that matches no entry does nothing.
                return;
            }
        }
    }
}

[System.Serializable]
public class UIBeautifyEvent
{
    public string name;
    public UnityEngine.Events.UnityEvent action;
}
