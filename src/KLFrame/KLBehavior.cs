using System;
using UnityEngine;

namespace KLFrame
{
    /// <summary>
    /// MonoBehaviour base of the game: registers the event types of its [Subscribe] attribute and,
    /// for a [Singleton] class, itself with Singleton; both are undone when it is destroyed.
    /// </summary>
    public class KLBehavior : MonoBehaviour, IObserver
    {
        protected virtual void Awake()
        {
            Type type = GetType();
            object[] subscribes = type.GetCustomAttributes(typeof(SubscribeAttribute), true);
            foreach (SubscribeAttribute subscribe in subscribes)
            {
                Observer.AddListener(this, subscribe.types);
            }
            if (type.IsDefined(typeof(SingletonAttribute), true))
            {
                Singleton.Register(this);
            }
        }

        protected virtual void OnDestroy()
        {
            Observer.RemoveListener(this);
            Singleton.Unregister(this);
        }

        public virtual void UniEventHandler(UniEventArgs arg)
        {
        }
    }
}
