using System;
using UnityEngine;

namespace CalvaVan.UI
{
    /// <summary>
    /// Shows one of its pages (the Page components on its direct children) at a time: the current
    /// page's GameObject is active and the others are inactive. Starts on the start page, or with
    /// all pages hidden when there is none.
    /// </summary>
    public class PageGroup : MonoBehaviour
    {
        [SerializeField]
        private Page _startPage;

        public Page CurrentPage { get; private set; }

        private void Awake()
        {
            if (_startPage != null)
            {
                SetStartPage();
            }
            else
            {
                HideAll();
            }
        }

        /// <summary>
        /// The other pages are deactivated before the new one is activated, so its OnEnable sees
        /// them hidden.
        /// </summary>
        public void SetCurrentPage(Page page)
        {
            SetPagesActive(page);
            page.gameObject.SetActive(true);
            CurrentPage = page;
        }

        public void SetStartPage()
        {
            SetCurrentPage(_startPage);
        }

        /// <summary>
        /// Hides every page; onHidden runs once they are hidden.
        /// </summary>
        public void HideAll(Action onHidden = null)
        {
            SetPagesActive(null);
            CurrentPage = null;
            if (onHidden != null)
            {
                onHidden();
            }
        }

        private void SetPagesActive(Page except)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var page = transform.GetChild(i).GetComponent<Page>();
                if (page != null && page != except)
                {
                    page.gameObject.SetActive(false);
                }
            }
        }
    }
}
