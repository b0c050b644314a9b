// Stand-in for the engine's UI (UnityEngine.UI), which can't be had here: plain state that the scripts
// set and the start shows.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text;
        public TextAnchor alignment;
        public int fontSize;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
        public Image image => GetComponent<Image>();
    }

    // onClick is what the scene wires the click to.
    public class Button : Selectable
    {
        public Action onClick;
    }

    public class Scrollbar : Selectable { }

    public struct ColorBlock
    {
        public Color normalColor;
    }
}
