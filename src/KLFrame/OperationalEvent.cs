using System;
using UnityEngine;

namespace KLFrame
{
    /// <summary>
    /// Turns mouse swipes into four direction events. While the button is held, every
    /// minDistance of travel raises the dominant direction and measuring starts again from there.
    /// </summary>
    public class OperationalEvent : MonoBehaviour
    {
        public static event Action OnUpward, OnDownward, OnLeftward, OnRightward;

        public float minDistance = 50;
        private bool tracking;
        private Vector2 start;

        void OnDestroy()
        {
            // Handlers belong to the scene's objects and go with it (listeners never unsubscribe).
            OnUpward = OnDownward = OnLeftward = OnRightward = null;
        }

        void Update()
        {
            if (!Input.GetMouseButton(0))
            {
                tracking = false;
                return;
            }
            Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (!tracking)
            {
                tracking = true;
                start = position;
                return;
            }
            float dx = position.x - start.x;
            float dy = position.y - start.y;
            if (dx * dx + dy * dy < minDistance * minDistance)
            {
                return;
            }
            start = position;
            if (Mathf.Abs(dy) >= Mathf.Abs(dx))
            {
                if (dy > 0) OnUpward?.Invoke();
                else OnDownward?.Invoke();
            }
            else
            {
                if (dx > 0) OnRightward?.Invoke();
                else OnLeftward?.Invoke();
            }
        }
    }
}
