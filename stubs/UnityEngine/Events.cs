// Stand-in of the Unity engine: UnityEvents and the pointer event interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // A listener that throws is logged and the others still run.
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
        internal void Add(Delegate d) => calls.Add(d);
        internal void Remove(Delegate d) => calls.RemoveAll(c => c.Equals(d));
        public void RemoveAllListeners() => calls.Clear();
        internal void Fire(Action<Delegate> call)
        {
            foreach (var d in calls.ToArray())
            {
                try { call(d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Fire(d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Fire(d => ((UnityAction<T0>)d)(arg0));
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Fire(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// Empty here, unlike Unity's EventSystem, which has members such as current and RaycastAll.
    /// </summary>
    public class EventSystem : UIBehaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub, unlike Unity, which stores it in the
        /// event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button = InputButton.Left;
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
