// Stand-in for the game engine's UI: rect transforms with centred pivots and anchors, canvases,
// canvas groups, buttons, sliders, images, grid layouts and UnityEvents.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public static class RectTransformUtility
    {
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) => rectTransform.rect;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A call set up with the scene (kept in copies); runtime listeners are not copied.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;

        /// <summary>The host's way to wire a scene's button: a method by name, with an optional string argument.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        public void Invoke()
        {
            foreach (var call in persistentCalls)
            {
                if (!call.target)
                    continue;
                var types = call.argument == null ? Type.EmptyTypes : new[] { typeof(string) };
                var m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, null, types, null);
                m?.Invoke(call.target, call.argument == null ? null : new object[] { call.argument });
            }
            listeners?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float m_Value;
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Places its active children in cells, as many columns as fit its width, once a frame; the
    /// block is centred, as childAlignment MiddleCenter (the only one the scripts set) wants.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize;
        public Vector2 spacing;
        public TextAnchor childAlignment;

        void LateUpdate()
        {
            var cells = new List<RectTransform>();
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf)
                    cells.Add((RectTransform)child);
            var step = cellSize + spacing;
            int columns = Mathf.Clamp(Mathf.FloorToInt((((RectTransform)transform).rect.width + spacing.x) / step.x), 1, Math.Max(cells.Count, 1));
            int rows = (cells.Count + columns - 1) / columns;
            for (int i = 0; i < cells.Count; i++)
                cells[i].anchoredPosition = new Vector2((i % columns - (columns - 1) / 2f) * step.x, ((rows - 1) / 2f - i / columns) * step.y);
        }
    }
}
