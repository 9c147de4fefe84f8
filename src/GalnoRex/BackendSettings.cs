using UnityEngine;

namespace GalnoRex
{
    /// <summary>
    /// Where the game's server lives and which app version this build is. A build older than the
    /// version in the server's config must be updated.
    /// </summary>
    [CreateAssetMenu(fileName = "BackendSettings", menuName = "GalnoRex/Backend Settings")]
    public class BackendSettings : ScriptableObject
    {
        [SerializeField]
        private string _baseUrl;

        [SerializeField]
        private int _appVersion;

        [SerializeField]
        private string _crashReportingId;

        [SceneSelect]
        [SerializeField]
        private string _updateRequiredScene;

        [SceneSelect]
        [SerializeField]
        [Tooltip("The scene with the terms and the login pages")]
        private string _loginScene;

        /// <summary>
        /// Commands go to BaseUrl + "/command/" + name.
        /// </summary>
        public string BaseUrl { get { return _baseUrl; } }
        public int AppVersion { get { return _appVersion; } }
        public string CrashReportingId { get { return _crashReportingId; } }
        public string UpdateRequiredScene { get { return _updateRequiredScene; } }
        public string LoginScene { get { return _loginScene; } }
    }
}
