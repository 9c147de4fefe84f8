/*
 * Keeps IsValid in step with the sibling PasswordInput's IsValidPassword. On each enable it resets
 * the password to ValueOnEnable (empty by default) and then listens for changes until disabled.
 */
using System;
using UnityEngine;

namespace Common.Login
{
    [RequireComponent(typeof(PasswordInput))]
    public class PasswordInputValidator : BaseValidator
    {
        public Func<string> ValueOnEnable = () => string.Empty;
        private PasswordInput _passwordInput;

        private void Awake()
        {
            _passwordInput = GetComponent<PasswordInput>();
        }

        private void OnEnable()
        {
            _passwordInput.Password = ValueOnEnable();
            // The listener is not attached yet, so the reset value must be checked explicitly
            // here.
            HandlePasswordChanged();
            _passwordInput.onValueChanged.AddListener(HandlePasswordChanged);
        }

        private void OnDisable()
        {
            _passwordInput.onValueChanged.RemoveListener(HandlePasswordChanged);
        }

        private void HandlePasswordChanged()
        {
            IsValid = _passwordInput.IsValidPassword;
        }
    }
}
