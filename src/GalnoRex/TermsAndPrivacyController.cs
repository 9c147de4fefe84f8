using RSG;
using UnityEngine;

namespace GalnoRex
{
    /// <summary>
    /// The terms and privacy policy must be accepted once per install before the player signs in.
    /// Until then the terms page shows in the login scene and calls Accept.
    /// </summary>
    public class TermsAndPrivacyController
    {
        private const string AcceptedKey = "terms_and_privacy_accepted";

        private readonly LoginController _loginController;
        private Promise _acceptPromise;

        public TermsAndPrivacyController(LoginController loginController)
        {
            _loginController = loginController;
        }

        public bool HasAccepted { get { return PlayerPrefs.GetInt(AcceptedKey, 0) == 1; } }

        public IPromise WaitForTermsAndConditionsAccept()
        {
            if (HasAccepted) return Promise.Resolved();
            if (_acceptPromise == null)
            {
                _acceptPromise = new Promise();
                _loginController.ShowLoginScene().Done();
            }
            return _acceptPromise;
        }

        public void Accept()
        {
            PlayerPrefs.SetInt(AcceptedKey, 1);
            var promise = _acceptPromise;
            _acceptPromise = null;
            if (promise != null) promise.Resolve();
        }
    }
}
