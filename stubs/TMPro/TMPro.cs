// Stand-in for TextMeshPro (TMPro): text components that keep their text, and an input field whose text setter raises onValueChanged.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Concrete here (abstract in TextMeshPro) so placeholders can be added directly. No layout: preferred sizes are 0.</summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        public virtual string text { get => m_text; set => m_text = value; }
        public void SetText(string text) => this.text = text;
        public virtual Material fontMaterial { get; set; }
        public float preferredHeight => 0f;
        public float preferredWidth => 0f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? string.Empty;
                if (value == m_Text) return;
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
