/*
 * Shows a shared error page inside the parent PageGroup when any of three injected error signals
 * fires while this component is enabled. Backend and network errors show their message text
 * directly. Generic errors prefer a localized text looked up by the error code. The try-again
 * button runs a replaceable action, which by default returns the group to its start page.
 */
using System;
using Dalton.Response;
using Dalton.Signals;
using Localization;
using GalnoRex;
using GalnoRex.Signals;
using CalvaVan.UI;
using RestSharp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Common.Login
{
    [RequireComponent(typeof(PageGroup))]
    public class ErrorPageController : MonoBehaviour
    {
        [SerializeField]
        private Page _errorPage;
        [SerializeField]
        private TMP_Text _errorMessageText;
        [SerializeField]
        private Button _errorTryAgainButton;
        [Inject]
        private NetworkErrorSignal _networkErrorSignal;
        [Inject]
        private BackendErrorSignal _backendErrorSignal;
        [Inject]
        private GenericErrorSignal _daltonErrorSignal;
        [Inject]
        private Localizer _localizer;
        private PageGroup _pageGroup;
        private Page _lastPage;
        private Action _tryAgainAction;

        private void Awake()
        {
            _pageGroup = GetComponentInParent<PageGroup>();
            // This is the default until SetTryAgainAction replaces it, so the button does
            // something even when no caller supplies an action.
            _tryAgainAction = () => _pageGroup.SetStartPage();
        }

        private void OnEnable()
        {
            // Handlers exist only while enabled and are removed in OnDisable, so a disabled
            // controller ignores errors.
            _backendErrorSignal.Event += HandleBackendError;
            _networkErrorSignal.Event += HandleNetworkError;
            _daltonErrorSignal.Event += HandleDaltonError;
            _errorTryAgainButton.onClick.AddListener(HandleTryAgainButton);
        }

        private void OnDisable()
        {
            _backendErrorSignal.Event -= HandleBackendError;
            _networkErrorSignal.Event -= HandleNetworkError;
            _daltonErrorSignal.Event -= HandleDaltonError;
            _errorTryAgainButton.onClick.RemoveListener(HandleTryAgainButton);
        }

        public void ShowError(string message)
        {
            // Remembers the page that was showing. The text is set before the switch so the error
            // page appears with the new message.
            _lastPage = _pageGroup.CurrentPage;
            _errorMessageText.text = message;
            _pageGroup.SetCurrentPage(_errorPage);
        }

        public void SetTryAgainAction(Action action)
        {
            // Replaces the action outright rather than adding to it. It stays in place for every
            // later error until replaced again.
            _tryAgainAction = action;
        }

        private void HandleBackendError(ErrorResponseVO error, string fullError, IRestResponse response)
        {
            ShowError(error.message);
        }

        private void HandleNetworkError(string message, string fullError, IRestResponse response)
        {
            ShowError(message);
        }

        private void HandleDaltonError(ErrorVO.Error error)
        {
            // error.error is tried as a localization key. If the Localizer has it, the translation
            // is shown; otherwise the raw error.message is shown.
            ShowError(_localizer.HasKey(error.error) ? _localizer[error.error] : error.message);
        }

        private void HandleTryAgainButton()
        {
            _tryAgainAction.Invoke();
        }

    }
}
