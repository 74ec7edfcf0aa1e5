// Stand-in for Unity's UI (namespace UnityEngine.UI), not Unity itself: graphics with a colour, images,
// texts and buttons. Only the members that the game's scripts and the example call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() => listeners.ForEach(Host.Guard);
        }
    }
}
