// Stand-in for Unity's uGUI, EventSystem, TextMesh Pro text, IMGUI buttons, Input, Screen and Handheld: fed by StandIn.Device.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        /// <summary>
        /// Always true in this stub, where Unity's Graphic also rejects an inactive object and asks
        /// any raycast filters on it.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return true;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh) { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
    }

    public class VertexHelper
    {
        public void Clear() { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField]
        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
                current = null;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        /// <summary>
        /// Answers from StandIn.Device.tapping in this stub instead of raycasting the current
        /// pointer against the UI as Unity does.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return StandIn.Device.tapping;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public Font font;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            font = other.font;
            normal.textColor = other.normal.textColor;
            hover.textColor = other.hover.textColor;
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        internal static string tap;
        internal static List<string> shown = new List<string>();
        static List<string> seen = new List<string>();
        static bool tapUsed;

        /// <summary>
        /// Draws nothing and ignores position and style: it records the label and returns true only
        /// for the label in GUI.tap, once per pass, where Unity returns true when the button is
        /// clicked.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            seen.Add(text);
            if (tapUsed || tap != text)
                return false;
            tapUsed = true;
            return true;
        }

        internal static void EndPass()
        {
            if (tapUsed)
                tap = null;
            tapUsed = false;
            shown = seen;
            seen = new List<string>();
        }

        internal static void Reset()
        {
            tap = null;
            tapUsed = false;
            shown.Clear();
            seen.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal static bool down, held, up;
        internal static KeyCode keyUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyUp(KeyCode key) => key != KeyCode.None && key == keyUp;

        internal static void EndFrame()
        {
            down = up = StandIn.Device.tapping = false;
            keyUp = KeyCode.None;
        }

        internal static void Reset()
        {
            EndFrame();
            held = false;
            mousePosition = default;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            StandIn.Device.Vibrations++;
            Debug.Log("[device] vibrate");
        }
    }
}
