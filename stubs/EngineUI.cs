// Stand-in for the Unity engine's UI (UnityEngine.UI) and events (UnityEngine.Events): the widgets
// keep their values; nothing is drawn. A test or the host "clicks" a button with onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] List<UnityAction> calls;

        List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in Calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, disabledColor;

        /// <summary>
        /// Only two colours are kept; Unity's ColorBlock also has highlighted and pressed colours,
        /// a multiplier and a fade duration.
        /// </summary>
        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) }; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float current;
        float max = 1f;
        bool whole;

        public float maxValue { get { return max; } set { max = value; this.value = current; } }
        public bool wholeNumbers { get { return whole; } set { whole = value; this.value = current; } }

        // Kept between 0 and maxValue, and rounded when wholeNumbers is on.
        public float value
        {
            get { return current; }
            set
            {
                // The lower bound is fixed at 0 here; Unity's Slider clamps to a settable
                // minValue.
                float v = Mathf.Clamp(value, 0f, max);
                current = whole ? Mathf.Round(v) : v;
            }
        }
    }

    public class Outline : MonoBehaviour { }
}
