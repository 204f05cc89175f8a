// Stand-in for Unity's UnityEngine.EventSystems (EventSystem, UIBehaviour, event data, handler interfaces): selection calls OnDeselect / OnSelect.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }

    public abstract class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// Has no Update or input module, so pointer handlers are never called and no navigation or
    /// submit happens, unlike Unity.
    /// </summary>
    public class EventSystem : UIBehaviour {
        // Enabled event systems in order; the first is current.
        static readonly List<EventSystem> sistemas = new List<EventSystem>();
        static EventSystem() { EngineHost.WorldReset += sistemas.Clear; }

        public static EventSystem current {
            get { return sistemas.Count > 0 ? sistemas[0] : null; }
            // A system not in the list, or null, is put first here; Unity only moves a system that
            // is already registered.
            set { sistemas.Remove(value); sistemas.Insert(0, value); }
        }

        // Selected by Start when nothing was selected before.
        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }

        void OnEnable() { sistemas.Add(this); }
        void OnDisable() { sistemas.Remove(this); }
        void Start() { if (currentSelectedGameObject == null) SetSelectedGameObject(firstSelectedGameObject); }

        public void SetSelectedGameObject(GameObject selected) {
            if (alreadySelecting) {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == currentSelectedGameObject) return;
            alreadySelecting = true;
            var dados = new BaseEventData(this);
            Enviar<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(dados));
            currentSelectedGameObject = selected;
            Enviar<ISelectHandler>(selected, h => h.OnSelect(dados));
            alreadySelecting = false;
        }

        // As Unity's ExecuteEvents: every active and enabled handler on the object; an exception is logged.
        static void Enviar<T>(GameObject go, Action<T> chamar) {
            if (go == null) return;
            foreach (T h in go.GetComponents<T>()) {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { chamar(h); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
