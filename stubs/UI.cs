// Stand-in for the Unity engine's UI parts: UnityEngine.UI (Image, Button, Slider),
// UnityEngine.EventSystems (the pointer-over-UI query) and the UnityEngine.Audio namespace.
// Nothing is drawn; the host says which UI element the pointer pressed (Host.Press).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour { }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        // The first enabled EventSystem on an active object.
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem e in Host.eventSystems)
                    if (!e.destroyed && e.enabled && Host.LiveActive(e.go)) return e;
                return null;
            }
        }

        // Reports the UI element the host pressed for this frame, while it is active.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            GameObject g = Input.pressedUI;
            if (g != null && Host.LiveActive(g)) raycastResults.Add(new RaycastResult { gameObject = g });
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Audio
{
    // The game only imports this namespace.
    internal static class AudioNamespace { }
}
