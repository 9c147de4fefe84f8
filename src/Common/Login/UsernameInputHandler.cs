/*
 * Checks a username field on demand and toggles an inline error. On failure the error object is
 * shown with its text set and the outline turns red; ValueChange hides it and restores the outline
 * color. CheckUsername returns false on failure; otherwise it raises OnApproved and returns true.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Common.Login
{
    public class UsernameInputHandler : MonoBehaviour
    {
        private const int _minLenght = 6;
        public UnityEvent OnApproved;
        [SerializeField]
        private TMP_InputField _usernameText;
        [SerializeField]
        private bool _isLogIn;
        [SerializeField]
        private GameObject _errorObject;
        [SerializeField]
        private Image _outlineImage;

        private Color _defaultColor;
        private TMP_Text _errorText;
        private string _isTakenErrorMessage = "This username is already taken";
        private string _isShortErrorMessage = $"Username needs to be at least {_minLenght} characters long";

        private void Start()
        {
            _errorText = _errorObject.GetComponentInChildren<TMP_Text>();
            // Captured in Start so SetError(false) can restore the outline's original color.
            _defaultColor = _outlineImage.color;
        }

        public bool CheckUsername()
        {
            // Counts UTF-16 characters. For example, "abcde" (5) is short and "abcdef" (6) passes.
            bool isShort = _usernameText.text.Length < _minLenght;
            bool usernameTaken = _isLogIn && UnityEngine.Random.value > 0.5f;
            Debug.LogWarning("CHECK ME");
            if (usernameTaken || isShort)
            {
                // When both conditions hold, the length message is the one shown.
                _errorText.text = isShort ? _isShortErrorMessage : _isTakenErrorMessage;
                SetError(true);
                return false;
            }

            OnApproved.Invoke();
            return true;
        }

        public void ValueChange()
        {
            SetError(false);
        }

        private void SetError(bool error)
        {
            _errorObject.SetActive(error);
            _outlineImage.color = error ? Color.red : _defaultColor;
        }
    }
}
