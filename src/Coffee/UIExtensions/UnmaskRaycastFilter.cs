using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// Unmask raycast filter.
    /// </summary>
    [AddComponentMenu("UI/Unmask/UnmaskRaycastFilter", 2)]
    public class UnmaskRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// Target unmask component. The ray passes through the unmasked rectangle.
        /// </summary>
        [SerializeField, Tooltip("Target unmask component. The ray passes through the unmasked rectangle.")]
        private Unmask m_TargetUnmask;

        /// <summary>
        /// Target unmask component. The ray passes through the unmasked rectangle.
        /// </summary>
        public Unmask targetUnmask
        {
            get { return m_TargetUnmask; }
            set { m_TargetUnmask = value; }
        }

        /// <summary>
        /// Given a point and a camera is the raycast valid.
        /// </summary>
        /// <param name="sp">Screen position.</param>
        /// <param name="eventCamera">Raycast camera.</param>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // When this filter or its target is inactive or missing, every point counts as a hit,
            // so the ray is handled as it normally would be.
            if (!isActiveAndEnabled || (!m_TargetUnmask || !m_TargetUnmask.isActiveAndEnabled))
                return true;

            // Points inside the target rectangle are reported invalid, so touches there fall
            // through to whatever lies beneath.
            return !RectTransformUtility.RectangleContainsScreenPoint(m_TargetUnmask.transform as RectTransform, sp);
        }

        void OnEnable()
        {
        }
    }
}
