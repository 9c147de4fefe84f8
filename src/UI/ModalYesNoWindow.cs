/*
 * A modal confirm dialog created through a Zenject factory. Injection fills the labels from Params
 * and wires Yes to run the accept action and close, and No to only close. It then plays the intro
 * tween and moves the window under the given parent as its last sibling. Closing plays the outro
 * tween and destroys the window when that tween completes.
 */
using CalvaVan.UI;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI
{
    public class ModalYesNoWindow : MonoBehaviour
    {
        [SerializeField] PageTweenSettings _pageTweenIn;
        [SerializeField] PageTweenSettings _pageTweenOut;

        [SerializeField] Button _yesButton;
        [SerializeField] Button _noButton;

        [SerializeField] TMPro.TMP_Text _yesButtonLabel;
        [SerializeField] TMPro.TMP_Text _noButtonLabel;
        [SerializeField] TMPro.TMP_Text _headerText;
        [SerializeField] TMPro.TMP_Text _descriptionText;

        [Inject]
        private void Construct(Transform parent, Params windowParams)
        {
            _yesButtonLabel.text = windowParams.YesText;
            _noButtonLabel.text = windowParams.NoText;

            _headerText.text = windowParams.HeaderText;
            _descriptionText.text = windowParams.DescriptionText;

            _yesButton.onClick.AddListener(() =>
            {
                // The accept action runs before the close tween begins.
                windowParams.AcceptAction();
                CloseWindow();
            });

            _noButton.onClick.AddListener(CloseWindow);

            _pageTweenIn.GetTween(transform as RectTransform).SetId(this).Play();
            // worldPositionStays false keeps the window's local layout values when it is
            // reparented, and SetAsLastSibling draws it above its siblings.
            transform.SetParent(parent, false);
            transform.SetAsLastSibling();
        }

        void CloseWindow()
        {
            // Destroy waits for the outro tween to complete, so the window stays visible until the
            // tween finishes.
            _pageTweenOut.GetTween(transform as RectTransform).SetId(this).Play().OnComplete(() => Destroy(gameObject));
        }

        public class Factory : Factory<Transform, Params, ModalYesNoWindow> { }
        
        public struct Params
        {
            public readonly string HeaderText;
            public readonly string DescriptionText;
            public readonly string YesText;
            public readonly string NoText;
            public readonly Action AcceptAction;

            public Params(string headerText, string descriptionText, string yesText, string noText, Action acceptAction)
            {
                HeaderText = headerText;
                DescriptionText = descriptionText;
                YesText = yesText;
                NoText = noText;
                AcceptAction = acceptAction;
            }
        }

    }
}
