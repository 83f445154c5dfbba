// Stand-in for Unity's UI (not Unity's code): graphics keep their colour and text, buttons keep persistent calls, nothing is drawn to a screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class CanvasGroup : Component { public float alpha = 1; }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object[] arguments;
    }

    /// Holds the calls a scene sets up for an event, as Unity's inspector would.
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        public void AddCall(Object target, string method, params object[] arguments) => calls.Add(new PersistentCall { target = target, method = method, arguments = arguments });

        public void Invoke()
        {
            foreach (var c in calls.ToArray())
                if (c.target) Engine.Invoke(c.target, c.target.GetType().GetMethods().First(m => m.Name == c.method && m.GetParameters().Length == c.arguments.Length), c.arguments);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        /// The graphic's mesh: its rect's corners in its colour, passed through the vertex effects on its object.
        public List<UIVertex> Draw()
        {
            var s = rectTransform.sizeDelta;
            var verts = new[] { (-1, -1), (-1, 1), (1, 1), (1, -1) }.Select(c => new UIVertex { position = new Vector3(c.Item1 * s.x / 2, c.Item2 * s.y / 2, 0), color = color }).ToList();
            foreach (var effect in gameObject.components.OfType<BaseVertexEffect>()) effect.ModifyVertices(verts);
            return verts;
        }
    }

    public class Image : Graphic { public float fillAmount = 1; }
    public class Text : Graphic { public string text = ""; }

    public class Button : Behaviour
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public abstract class BaseVertexEffect : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;
        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
