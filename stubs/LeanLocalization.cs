// Stand-in for Lean Localization (Lean.Localization): it keeps the current language; no phrases are translated.
namespace Lean.Localization
{
    public class LeanLocalization : UnityEngine.MonoBehaviour
    {
        public string CurrentLanguage;

        public void SetCurrentLanguage(string newLanguage)
        {
            CurrentLanguage = newLanguage;
        }
    }
}
