/*
 * Base for UI validators. Setting IsValid from a subclass also sets every serialized Selectable's
 * interactable flag to match. Linked buttons and fields are therefore usable only while the input
 * is valid. It writes a flag only when it differs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common.Login
{
    public class BaseValidator : MonoBehaviour
    {
        [SerializeField]
        private Selectable[] _selectables;
        private bool _isValid;

        public bool IsValid
        {
            get => _isValid;
            protected set
            {
                foreach (Selectable selectable in _selectables)
                {
                    if (selectable.interactable != value)
                    {
                        selectable.interactable = value;
                    }
                }
                _isValid = value;
            }
        }
    }
}
