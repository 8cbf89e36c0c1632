// Stand-in for UnityEngine.EventSystems (EventSystem, input modules, raycasters, pointer events) (Unity is the host and is not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    // Base of the UI components; IsActive() is true from OnEnable to OnDisable.
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // There is no renderer: graphics are never hit, so pointer queries find no UI.
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        static EventSystem()
        {
            Engine.OnReset += () => systems.Clear();
        }

        // The most recently enabled event system that is still enabled.
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
            set
            {
                systems.Remove(value);
                if (value != null)
                {
                    systems.Add(value);
                }
            }
        }

        public GameObject firstSelectedGameObject;

        [NonSerialized]
        private GameObject selected;

        [NonSerialized]
        private BaseInputModule module;

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // This stub has no guard against a nested call made from a select or deselect handler;
            // Unity logs an error and ignores such a call.
            if (selected == this.selected)
            {
                return;
            }
            ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
            this.selected = selected;
            ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
        }

        /// <summary>
        /// Always false in this stub, unlike Unity, where the current input module reports whether
        /// the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        // Asks every active raycaster; the graphic raycasters find nothing without a renderer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var raycaster in BaseRaycaster.all.ToArray())
            {
                if (raycaster != null && raycaster.IsActive())
                {
                    raycaster.Raycast(eventData, raycastResults);
                }
            }
            // Sorted by distance alone, whereas Unity first compares raycaster, camera depth, sort
            // and render order and the sorting layer and order before distance.
            raycastResults.Sort((a, b) => a.distance.CompareTo(b.distance));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
            if (selected == null && firstSelectedGameObject != null)
            {
                SetSelectedGameObject(firstSelectedGameObject);
            }
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        // Only the current event system runs its first active input module that wants to run.
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            BaseInputModule chosen = null;
            foreach (var module in GetComponents<BaseInputModule>())
            {
                if (module.IsActive() && module.ShouldActivateModule())
                {
                    chosen = module;
                    break;
                }
            }
            if (chosen != module)
            {
                if (module != null)
                {
                    module.DeactivateModule();
                }
                module = chosen;
                if (chosen != null)
                {
                    chosen.ActivateModule();
                }
            }
            // Process runs even in the frame the module was just activated, while Unity skips
            // Process on the frame it switches modules.
            if (chosen != null)
            {
                chosen.Process();
            }
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();

        public virtual bool ShouldActivateModule()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
    }

    // Pointer events come only from UI hits, and there are none without a renderer.
    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// The empty body also skips what Unity's module does each frame for the selected object:
        /// update events and submit, cancel and move input.
        /// </summary>
        public override void Process()
        {
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();

        static BaseRaycaster()
        {
            Engine.OnReset += () => all.Clear();
        }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable()
        {
            base.OnEnable();
            all.Add(this);
        }

        protected override void OnDisable()
        {
            all.Remove(this);
            base.OnDisable();
        }
    }

    public struct RaycastResult
    {
        public float distance;
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored in this stub; Unity keeps it so the event can
        /// report its input module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        /// <summary>
        /// Read-only here and so always Left, whereas Unity lets the input module set it.
        /// </summary>
        public InputButton button { get; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { }

    // Delivers an event to the active, enabled components of an object that implement a handler.
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, e) => h.OnSelect(e);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, e) => h.OnDeselect(e);

        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return list;
            }
            foreach (var c in target.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(h);
                }
            }
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                // A handler that throws stops the loop and propagates, unlike Unity, which logs
                // each exception and goes on to the next handler.
                functor(h, eventData);
            }
            return handlers.Count > 0;
        }
    }
}
