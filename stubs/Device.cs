// Stand-in for the phone: the player's finger, back key and app switches, fed by the start program's commands.
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static class Device
    {
        public static int Vibrations;
        internal static bool tapping;

        public static void Touch(float x, float y)
        {
            Move(x, y);
            Input.down = Input.held = true;
        }

        public static void Move(float x, float y)
        {
            Input.mousePosition = new Vector3(x * UnityEngine.Screen.width, y * UnityEngine.Screen.height, 0);
        }

        public static void Release()
        {
            Input.up = true;
            Input.held = false;
        }

        public static bool Tap(string name)
        {
            Selectable s = Find(Object.FindObjectsOfType<Button>(), name);
            if (s == null)
                s = Find(Object.FindObjectsOfType<Toggle>(), name);
            if (s == null)
            {
                if (!GUI.shown.Contains(name))
                    return false;
                GUI.tap = name;
                return true;
            }
            tapping = true;
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(s.gameObject);
            if (s is Button b)
                b.onClick.Invoke();
            else
                ((Toggle)s).isOn = !((Toggle)s).isOn;
            return true;
        }

        static T Find<T>(T[] all, string name) where T : Selectable
        {
            var live = all.Where(s => s.enabled && s.interactable && s.gameObject.activeInHierarchy).ToList();
            return live.FirstOrDefault(s => s.gameObject.name == name) ?? live.FirstOrDefault(s => Label(s.gameObject) == name);
        }

        static string Label(GameObject g)
        {
            var t = g.GetComponentInChildren<Text>();
            if (t != null)
                return t.text;
            var m = g.GetComponentInChildren<TextMeshProUGUI>();
            return m != null ? m.text : null;
        }

        public static void Background()
        {
            // Only OnApplicationPause is broadcast here, and only to active objects in loaded
            // scenes; on a phone Unity also sends OnApplicationFocus when the app leaves or
            // returns to the foreground.
            Host.Broadcast("OnApplicationPause", true);
        }

        public static void Foreground()
        {
            Host.Broadcast("OnApplicationPause", false);
        }

        public static void Back()
        {
            // Android's back key reaches Unity as a KeyCode.Escape key event, so this stands for
            // one back press.
            Input.keyUp = KeyCode.Escape;
        }

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in Object.FindObjectsOfType(typeof(GameObject)))
                if (g.transform.parent == null)
                    List(g.transform, sb);
            foreach (var label in GUI.shown)
                sb.AppendLine("[imgui] " + label);
            return sb.ToString();
        }

        static void List(Transform t, StringBuilder sb)
        {
            var g = t.gameObject;
            var path = (t.parent == null ? "" : t.parent.gameObject.name + "/") + g.name;
            var text = g.GetComponent<Text>();
            if (text != null && text.enabled)
                Line(sb, path, text.text);
            var tmp = g.GetComponent<TextMeshProUGUI>();
            if (tmp != null && tmp.enabled)
                Line(sb, path, tmp.text);
            var img = g.GetComponent<Image>();
            if (img != null && img.sprite != null)
                Line(sb, path, "[" + img.sprite.name + "]");
            var anim = g.GetComponent<Animator>();
            if (anim != null && anim.parameters.Count > 0)
                Line(sb, path, string.Join(" ", anim.parameters.Select(p => p.Key + "=" + p.Value)));
            var b = g.GetComponent<Button>();
            if (b != null && b.enabled)
            {
                var l = Label(g);
                sb.AppendLine("[button] " + g.name + (string.IsNullOrEmpty(l) || l == g.name ? "" : " \"" + l + "\"")
                    + (anim == null ? "" : string.Concat(anim.parameters.Where(p => true.Equals(p.Value)).Select(p => " (" + p.Key + ")"))));
            }
            var tg = g.GetComponent<Toggle>();
            if (tg != null && tg.enabled)
                sb.AppendLine("[toggle] " + g.name + ": " + (tg.isOn ? "on" : "off"));
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).gameObject.activeSelf)
                    List(t.GetChild(i), sb);
        }

        static void Line(StringBuilder sb, string path, string s)
        {
            if (!string.IsNullOrEmpty(s))
                sb.AppendLine(path + ": " + s.Replace("\n", " "));
        }

        internal static void Reset()
        {
            Vibrations = 0;
            EventSystem.current = null;
            Input.Reset();
            GUI.Reset();
        }
    }
}
