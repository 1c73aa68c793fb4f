// Stand-in of the Unity engine for running these scripts headless: UnityEngine.Events and the UnityEngine.UI components.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract void Clear();
        public void RemoveAllListeners() { Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
        internal override void Clear() { calls.Clear(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
        internal override void Clear() { calls.Clear(); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    /// <summary>Explicit keyboard navigation targets (no layout headless, so nothing automatic).</summary>
    public struct Navigation
    {
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : UIBehaviour
    {
        Image img;
        public bool interactable { get; set; } = true;
        public Image image { get { return img ? img : (img = GetComponent<Image>()); } set { img = value; } }
        public Navigation navigation { get; set; }

        public Selectable FindSelectableOnUp() { return navigation.selectOnUp; }
        public Selectable FindSelectableOnDown() { return navigation.selectOnDown; }
        public Selectable FindSelectableOnLeft() { return navigation.selectOnLeft; }
        public Selectable FindSelectableOnRight() { return navigation.selectOnRight; }

        public void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        float v, min, max = 1;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
        public float minValue { get { return min; } set { min = value; this.value = v; } }
        public float maxValue { get { return max; } set { max = value; this.value = v; } }

        public float value
        {
            get { return v; }
            set { value = Mathf.Clamp(value, min, max); if (v == value) return; v = value; onValueChanged.Invoke(v); }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// A plain value here; Unity's Scrollbar clamps value to 0..1 and raises onValueChanged
        /// when it changes.
        /// </summary>
        public float value { get; set; }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        string t = "";
        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();

        public string text
        {
            get { return t; }
            set { value = value ?? ""; if (t == value) return; t = value; onValueChanged.Invoke(t); }
        }

        public void ActivateInputField() { Select(); }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && isActiveAndEnabled && interactable) ActivateInputField();
        }
    }

    public class ScrollRect : UIBehaviour
    {
        Scrollbar bar;

        public Scrollbar horizontalScrollbar
        {
            get
            {
                // When no scrollbar is set, this getter creates a child GameObject with a
                // Scrollbar and keeps it; Unity's ScrollRect just returns null.
                if (!bar) { var g = new GameObject("Scrollbar Horizontal"); g.transform.SetParent(transform, false); bar = g.AddComponent<Scrollbar>(); }
                return bar;
            }
            set { bar = value; }
        }
    }

    // display only
    public class GridLayoutGroup : UIBehaviour { }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        /// <summary>
        /// Empty here; Unity's Shadow adds an offset, tinted copy of the vertices, and Outline
        /// several such copies.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class Outline : Shadow { }

    public class VertexHelper
    {
        /// <summary>
        /// Nothing fills this list, so currentVertCount stays 0; Unity's VertexHelper holds the
        /// graphic's mesh vertices.
        /// </summary>
        readonly List<UIVertex> verts = new List<UIVertex>();
        public int currentVertCount { get { return verts.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { verts[i] = vertex; }
    }
}
