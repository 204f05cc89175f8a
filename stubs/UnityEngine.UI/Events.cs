// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): listeners added by code, called in order by Invoke.
namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent {
        UnityAction chamadas;
        public void AddListener(UnityAction call) { chamadas += call; }
        /// <summary>
        /// Removes only the last copy of a listener added twice; Unity removes every copy.
        /// </summary>
        public void RemoveListener(UnityAction call) { chamadas -= call; }
        public void RemoveAllListeners() { chamadas = null; }
        public void Invoke() { chamadas?.Invoke(); }
    }

    public class UnityEvent<T0> {
        UnityAction<T0> chamadas;
        public void AddListener(UnityAction<T0> call) { chamadas += call; }
        public void RemoveListener(UnityAction<T0> call) { chamadas -= call; }
        public void RemoveAllListeners() { chamadas = null; }
        public void Invoke(T0 arg0) { chamadas?.Invoke(arg0); }
    }
}
