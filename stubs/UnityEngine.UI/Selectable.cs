// Stand-in for Unity's UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, Dropdown, Navigation, ColorBlock): they hold their values and raise their events.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public struct Navigation { public Selectable selectOnUp, selectOnDown; }

    public struct ColorBlock {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        bool podeInteragir = true, selecionado;
        public Navigation navigation;
        public Graphic targetGraphic;
        public ColorBlock colors = new ColorBlock {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f), pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
        };

        public bool interactable {
            get { return podeInteragir; }
            set {
                if (podeInteragir == value) return;
                podeInteragir = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                Transicao(false);
            }
        }

        // False also when a parent CanvasGroup is not interactable.
        public bool IsInteractable() {
            if (!podeInteragir) return false;
            // Every ancestor's groups count here; Unity stops at a group with ignoreParentGroups,
            // which this stub's CanvasGroup lacks.
            for (Transform t = transform; !(t is null); t = t.parent) {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        public void Select() {
            if (EventSystem.current != null && !EventSystem.current.alreadySelecting) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { selecionado = true; Transicao(false); }
        public virtual void OnDeselect(BaseEventData eventData) { selecionado = false; Transicao(false); }

        void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
        void OnEnable() {
            selecionado = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
            Transicao(true);
        }
        void OnDisable() { selecionado = false; }

        /// <summary>
        /// Only Normal, Selected and Disabled are reached: with no pointer handling, Highlighted
        /// and Pressed never occur, as they do in Unity.
        /// </summary>
        void Transicao(bool instantaneo) {
            if (isActiveAndEnabled)
                DoStateTransition(!IsInteractable() ? SelectionState.Disabled : selecionado ? SelectionState.Selected : SelectionState.Normal, instantaneo);
        }

        // Colour tint of targetGraphic, as Unity's default transition.
        protected virtual void DoStateTransition(SelectionState state, bool instant) {
            if (targetGraphic == null) return;
            Color c = state == SelectionState.Disabled ? colors.disabledColor : state == SelectionState.Selected ? colors.selectedColor : colors.normalColor;
            targetGraphic.CrossFadeColor(c * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
        }
    }

    /// <summary>
    /// onClick is never raised by the stub itself, since it handles no click or submit; Unity's
    /// Button raises it on both.
    /// </summary>
    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group;
        bool ligado;

        // As Unity: in an active group, turning on turns the others off, and the last one on stays on unless allowSwitchOff.
        public bool isOn {
            get { return ligado; }
            set {
                if (ligado == value) return;
                ligado = value;
                if (group != null && group.isActiveAndEnabled && isActiveAndEnabled && (ligado || (!group.allowSwitchOff && !group.Toggles().Any(t => t.ligado)))) {
                    ligado = true;
                    foreach (Toggle t in group.Toggles()) if (t != this) t.isOn = false;
                }
                onValueChanged.Invoke(ligado);
            }
        }
    }

    public class ToggleGroup : UIBehaviour {
        public bool allowSwitchOff;
        internal Toggle[] Toggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled).ToArray(); }
    }

    public class Slider : Selectable {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Kept but never resized; Unity's Slider moves its anchors to match the value.
        /// </summary>
        public RectTransform fillRect;
        public bool wholeNumbers;
        float min, max = 1f, valor;

        public float minValue { get { return min; } set { min = value; Definir(valor); } }
        public float maxValue { get { return max; } set { max = value; Definir(valor); } }
        public float value { get { return valor; } set { Definir(value); } }
        public float normalizedValue { get { return Mathf.InverseLerp(min, max, valor); } }

        // Clamped (and rounded with wholeNumbers); onValueChanged only on a change.
        void Definir(float v) {
            v = Mathf.Clamp(v, min, max);
            if (wholeNumbers) v = System.MathF.Round(v);
            if (v == valor) return;
            valor = v;
            onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// Only nested types: no options, value or event are held, unlike Unity's Dropdown.
    /// </summary>
    public class Dropdown : Selectable {
        public class OptionData {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
    }
}
