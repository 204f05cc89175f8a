/*
 * Implements a left/right option selector. The next and previous buttons, and horizontal Navigate
 * input while this object is selected and enabled, step index by one within the options list.
 * Every change goes through SetValue, which fires OnValueChanged, updates the label with a scale
 * pulse and hides whichever button would step past either end. The Navigate listener is registered
 * in Start and removed in OnDestroy.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;


public class UIHorizontalDropdown : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public Text label;
    public ButtonBeautify buttonNext;
    public ButtonBeautify buttonPrevious;

    [Space(10)]
    public List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();

    [Space(10)]
    public Dropdown.DropdownEvent OnValueChanged = new Dropdown.DropdownEvent();

    /// <summary>
    /// Setting Value does no range check, so callers must keep it between 0 and options.Count - 1
    /// for the label lookup; it fires OnValueChanged even when the index is unchanged.
    /// </summary>
    public int Value
    {
        set
        {
            SetValue(value);
        }

        get
        {
            return index;
        }
    }

    //Private
    private int index;
    private bool selected = false;
    private bool canPress = false;

    //Awake
    void Awake()
    {
        buttonNext.GetComponent<Button>().onClick.AddListener(NextValue);
        buttonPrevious.GetComponent<Button>().onClick.AddListener(PreviousValue);
    }

    //Start
    void Start()
    {
        InputUI.Instance.SetActionEvent("Navigate", OnInputNavigation);
    }

    //Input Navigation
    private void OnInputNavigation(InputAction.CallbackContext obj)
    {
        // Ignores input unless this dropdown has UI selection and is enabled, since the listener
        // stays registered while disabled.
        if (!selected || !canPress) return;
        float inputX = obj.ReadValue<Vector2>().x;
        // A hidden button marks an end of the list, so pushing toward that end does nothing.
        if (inputX > 0 && buttonNext.gameObject.activeInHierarchy)
        {
            SoundManager.Instance.PlaySFX(buttonNext.clipIdClick);
            buttonNext.DoClickEffect();
            NextValue();
        }
        else if(inputX < 0 && buttonPrevious.gameObject.activeInHierarchy)
        {
            SoundManager.Instance.PlaySFX(buttonPrevious.clipIdClick);
            buttonPrevious.DoClickEffect();
            PreviousValue();
        }
    }

    /// <summary>
    /// Appends without refreshing the label or buttons; set Value afterwards to show the change.
    /// </summary>
    public void AddOptions(List<string> options)
    {
        foreach(string s in options)
        {
            this.options.Add(new Dropdown.OptionData(s));
        }
    }

    //Set Value
    private void SetValue(int value)
    {
        index = value;
        OnValueChanged?.Invoke(index);
        RefreshShownValue();
        RefreshNavigationButtons();
    }

    //Next Value
    private void NextValue()
    {
        // Stops at the ends: with 3 options, Value stays at 2 on Next.
        if(Value < options.Count - 1)
            Value++;
    }

    private void PreviousValue()
    {
        if (Value > 0)
            Value--;
    }

    //Refresh Shown Value
    public void RefreshShownValue()
    {
        label.text = options[Value].text;

        //Transition
        if (label.gameObject.activeInHierarchy)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(label.transform.DOScale(1.2f, 0.15f));
            sequence.Append(label.transform.DOScale(1f, 0.15f));
            sequence.Play();
        }
    }

    //Refresh Navigation Buttons
    private void RefreshNavigationButtons()
    {
        buttonNext.gameObject.SetActive(Value < options.Count - 1);
        buttonPrevious.gameObject.SetActive(Value > 0);
    }

    //OnEnable
    private void OnEnable()
    {
        // Buttons are refreshed here because options or Value may have changed while the object
        // was disabled.
        RefreshNavigationButtons();
        canPress = true;
    }

    //OnDisable
    private void OnDisable()
    {
        canPress = false;
    }


    //OnSelect
    public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        selected = true;
    }

    //OnDeselect
    public void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        selected = false;
    }

    //On Destroy
    void OnDestroy()
    {
        InputUI.Instance.RemoveActionEvent("Navigate", OnInputNavigation);
    }
}
