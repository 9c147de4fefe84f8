/*
 * Abstract base that ties a sibling TMP_InputField to IsValid: subclasses supply CheckValidity,
 * and each text change re-runs it. On enable the text is reset to ValueOnEnable (empty by default)
 * and checked at once. That check is needed because the listener is attached only afterwards.
 */
using System;
using TMPro;
using UnityEngine;

namespace Common.Login
{
    [RequireComponent(typeof(TMP_InputField))]
    public abstract class TMP_InputFieldValidator : BaseValidator
    {
        protected TMP_InputField InputField;
        public Func<string> ValueOnEnable = () => string.Empty;

        private void Awake()
        {
            InputField = GetComponent<TMP_InputField>();
        }

        private void OnEnable()
        {
            InputField.text = ValueOnEnable();
            HandleOnValueChanged(InputField.text);
            InputField.onValueChanged.AddListener(HandleOnValueChanged);
        }


        private void OnDisable()
        {
            InputField.onValueChanged.RemoveListener(HandleOnValueChanged);
        }

        protected abstract bool CheckValidity(string input);

        private void HandleOnValueChanged(string input)
        {
            IsValid = CheckValidity(input);
        }
    }
}
