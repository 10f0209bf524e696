// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.Events) and for the SceneManagement
// namespace, not Unity itself: only what src/ calls. A click is onClick.Invoke() from the host.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new();

        // A copy starts with no listeners of its own.
        internal override Component Copy()
        {
            var copy = (Button)base.Copy();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
