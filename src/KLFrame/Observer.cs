/*
 * Keeps a list of IObserver per UniEventType. AddListener registers an observer under several
 * types without duplicates, RemoveListener drops it from every type, and Send builds one
 * UniEventArgs and hands it to each listener of that type in registration order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace KLFrame
{
    /// <summary>
    /// Static event bus: listeners register per event type and get every event of those types.
    /// </summary>
    public static class Observer
    {
        private static readonly Dictionary<UniEventType, List<IObserver>> listeners = new Dictionary<UniEventType, List<IObserver>>();

        public static void AddListener(IObserver observer, params UniEventType[] eventTypes)
        {
            if (observer == null || eventTypes == null)
            {
                return;
            }
            foreach (UniEventType type in eventTypes)
            {
                List<IObserver> list;
                if (!listeners.TryGetValue(type, out list))
                {
                    list = new List<IObserver>();
                    listeners.Add(type, list);
                }
                if (!list.Contains(observer))
                {
                    list.Add(observer);
                }
            }
        }

        public static void RemoveListener(IObserver observer)
        {
            foreach (List<IObserver> list in listeners.Values)
            {
                list.Remove(observer);
            }
        }

        public static void Send(Component sender, UniEventType eventType, object content = null)
        {
            List<IObserver> list;
            if (!listeners.TryGetValue(eventType, out list) || list.Count == 0)
            {
                return;
            }
            // Arguments are only built when someone is listening.
            UniEventArgs arg = new UniEventArgs(sender, eventType, content);
            // A copy, because handlers may add or remove listeners while the event is delivered.
            foreach (IObserver observer in list.ToArray())
            {
                // Unity objects destroyed without calling RemoveListener are pruned here, on the
                // next send of a type they joined.
                if (IsDestroyed(observer))
                {
                    list.Remove(observer);
                    continue;
                }
                // Skips observers that an earlier handler removed during this send. Observers
                // added during the send are first called on the next send.
                if (list.Contains(observer))
                {
                    observer.UniEventHandler(arg);
                }
            }
        }

        private static bool IsDestroyed(IObserver observer)
        {
            Object unityObject = observer as Object;
            // Unity's == treats a destroyed object as equal to null although the reference is not
            // null. Observers that are not Unity objects never count as destroyed.
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }
}
