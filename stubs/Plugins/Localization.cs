// Stand-in for Lean Localization (Carlos Wilkes, namespace Lean.Localization): keeps the current language.
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        [SerializeField] string currentLanguage;

        public string CurrentLanguage { get => currentLanguage; set => SetCurrentLanguage(value); }

        public void SetCurrentLanguage(string newLanguage)
        {
            if (currentLanguage == newLanguage) return;
            currentLanguage = newLanguage;
            Debug.Log("[Localization] current language " + newLanguage);
        }
    }
}
