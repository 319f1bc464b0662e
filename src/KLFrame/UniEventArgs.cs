using UnityEngine;

namespace KLFrame
{
    /// <summary>
    /// One event on the Observer bus: who sent it, its type and an optional payload.
    /// </summary>
    public class UniEventArgs
    {
        public Component sender { get; private set; }
        public UniEventType eventType { get; private set; }
        public object content { get; private set; }

        public UniEventArgs(Component _sender, UniEventType _eventType, object _content)
        {
            sender = _sender;
            eventType = _eventType;
            content = _content;
        }
    }
}
