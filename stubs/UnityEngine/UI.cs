// Stand-in for the Unity engine: uGUI (UnityEngine.UI), the event system interfaces and UnityEvent.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public static class RectTransformUtility
    {
        // The point is in the same space as transform.position.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            if (rect == null) return false;
            // The camera is ignored, and the rect is centered on position whatever its pivot;
            // Unity instead projects the screen point through the camera into the rect's plane.
            Vector2 d = screenPoint - (Vector2)rect.position, h = rect.sizeDelta / 2;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal class Call { public Object target; public string method; public object argument; }
        internal List<Call> calls = new List<Call>();

        // Stand-in only: a persistent call as a scene file stores it (method with 0 or 1 parameter, any accessibility).
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            calls.Add(new Call { target = target, method = methodName, argument = argument });

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var n = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in calls) n.calls.Add(new Call { target = remap(c.target), method = c.method, argument = c.argument });
            return n;
        }

        protected void InvokePersistent()
        {
            foreach (var c in calls.ToArray())
            {
                if (!c.target) continue;
                var t = c.target.GetType();
                var m = (c.argument != null ? Engine.Method(t, c.method, 1) : null) ?? Engine.Method(t, c.method, 0) ?? Engine.Method(t, c.method, 1);
                if (m == null) { Debug.LogError($"Missing method {t.Name}.{c.method}"); continue; }
                var ps = m.GetParameters();
                Engine.Safe(() => m.Invoke(c.target, ps.Length == 0 ? null : new[] {
                    c.argument == null || ps[0].ParameterType.IsInstanceOfType(c.argument) ? c.argument : Convert.ChangeType(c.argument, ps[0].ParameterType) }));
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToArray()) Engine.Safe(() => l());
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [NonSerialized] Material defaultMaterial;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ?? (defaultMaterial ??= new Material { name = "Default UI Material" }); set => m_Material = value; }
        public virtual Material materialForRendering => material;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic { public Texture texture; }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Image image => GetComponent<Image>();
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    // Moves content.anchoredPosition by the drag delta on the enabled axes.
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public RectTransform content;
        public bool horizontal = false;
        public bool vertical = true;
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            var d = eventData.delta;
            // No bounds, elasticity or inertia are applied, so content can be dragged past its
            // edges, unlike Unity's ScrollRect.
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
        }
    }
}
