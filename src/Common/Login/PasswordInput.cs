using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Common.Login
{
    /// <summary>
    /// Password field; onValueChanged fires on every edit, and the password is valid once it is
    /// long enough.
    /// </summary>
    [RequireComponent(typeof(TMP_InputField))]
    public class PasswordInput : MonoBehaviour
    {
        [SerializeField]
        private int _minLength = 6;
        public UnityEvent onValueChanged = new UnityEvent();
        private TMP_InputField _inputField;

        public string Password
        {
            get { return _inputField.text; }
            set { _inputField.text = value; }
        }

        public bool IsValidPassword
        {
            get { return Password.Length >= _minLength; }
        }

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
            _inputField.onValueChanged.AddListener(text => onValueChanged.Invoke());
        }
    }
}
