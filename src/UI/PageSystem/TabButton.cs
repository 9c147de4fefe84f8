using UnityEngine;
using UnityEngine.UI;

namespace UI.PageSystem
{
    /// <summary>
    /// Tab button of a page group. A locked tab shows its lock icon and cannot be clicked.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class TabButton : MonoBehaviour
    {
        [SerializeField] private GameObject _lockIcon;

        public bool IsLocked
        {
            get { return !GetComponent<Button>().interactable; }
            set
            {
                GetComponent<Button>().interactable = !value;
                _lockIcon.SetActive(value);
            }
        }
    }
}
