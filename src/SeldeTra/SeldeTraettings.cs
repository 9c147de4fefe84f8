using UnityEngine;

namespace SeldeTra
{
    /// <summary>
    /// Describes one mini-app: its scene, its launcher label and icon, and whether the phone
    /// overlay shows over it. Apps are compared by reference.
    /// </summary>
    [CreateAssetMenu(fileName = "SeldeTraettings", menuName = "SeldeTra/App Settings")]
    public class SeldeTraettings : ScriptableObject
    {
        [SerializeField]
        private string _label;

        [SceneSelect]
        [SerializeField]
        private string _appScene;

        [SerializeField]
        private bool _showOverlay = true;

        [SerializeField]
        private Sprite _icon;

        /// <summary>
        /// Localization key of the app name.
        /// </summary>
        public string Label { get { return _label; } }
        public string AppScene { get { return _appScene; } }
        public bool ShowOverlay { get { return _showOverlay; } }
        public Sprite Icon { get { return _icon; } }
    }
}
