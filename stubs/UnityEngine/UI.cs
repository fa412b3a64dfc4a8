// Stand-in for the game engine (UnityEngine): events, UI components and the pointer-event interfaces.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Empty here, unlike Unity's EventTrigger, which runs its PointerClick entries.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0, 1); } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }
        /// <summary>
        /// Fires every time, unlike Unity, which ignores clicks on an inactive or non-interactable
        /// button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { m_OnClick.Invoke(); }
    }

    public class ToggleGroup : Behaviour { }

    /// <summary>Turning one toggle of a group on turns the others off.</summary>
    public class Toggle : Behaviour
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                m_IsOn = value;
                if (value && m_Group != null)
                    foreach (GameObject go in Engine.objects)
                    {
                        Toggle t = go.GetComponent<Toggle>();
                        if (t != null && t != this && t.m_Group == m_Group) t.m_IsOn = false;
                    }
            }
        }
    }
}
