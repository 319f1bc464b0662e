// Stand-in for UIEffect and Unmask (mob-sakai, namespace Coffee.UIExtensions) and for DoozyUI, whose
// namespace is only imported. Nothing is drawn.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIEffect : MonoBehaviour
    {
        [SerializeField] float m_ColorFactor = 1;
        public float colorFactor { get => m_ColorFactor; set => m_ColorFactor = Mathf.Clamp01(value); }
    }

    public class Unmask : MonoBehaviour { }
}

namespace DoozyUI
{
    // The game only writes `using DoozyUI;`; a type makes the namespace exist in this assembly.
    internal static class DoozyPlaceholder { }
}
