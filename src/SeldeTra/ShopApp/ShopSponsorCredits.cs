/*
 * Offers free credits in exchange for watching a video ad, then locks the offer behind a cooldown
 * shown as a countdown. Start subscribes to the cooldown ready and error signals, and shows the
 * countdown instead of the button if this offer's cooldown still has time left. OnDestroy removes
 * both subscriptions. A click disables the button and shows the ad. A watched ad requests credits
 * from the backend. A successful request starts the cooldown, and a failed one restores either the
 * button or the countdown.
 */
using Common;
using GalnoRex;
using GalnoRex.Signals;
using CalvaVan.Utils;
using Temple;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ShopApp
{
    public class ShopSponsorCredits : MonoBehaviour
    {
        /// <summary>
        /// This id connects the offer to its entry in CooldownController and in both signals.
        /// Signal handlers ignore every other id.
        /// </summary>
        private const uint _id = 1;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private CountDown _countDown;

        private CooldownController _cooldownController;

        private AdController _adController;

        private CooldownReadySignal _cooldownReadySignal;

        private BackendService _backendService;

        private CooldownErrorSignal _cooldownErrorSignal;

        [Tooltip("cooldown in seconds")]
        [SerializeField]
        private int _duration = 3600;

        [SerializeField]
        private Vector2 _minMaxAmount = new Vector2(150, 250);

        [Inject]
        private void Construct(
            CooldownController cooldownController,
            AdController adController,
            CooldownReadySignal cooldownReadySignal,
            BackendService backendService,
            CooldownErrorSignal cooldownErrorSignal)
        {
            _cooldownController = cooldownController;
            _adController = adController;
            _cooldownReadySignal = cooldownReadySignal;
            _backendService = backendService;
            _cooldownErrorSignal = cooldownErrorSignal;
        }

        private void Start()
        {
            _cooldownErrorSignal.Event += HandleCooldownError;

            _cooldownReadySignal.Event += CooldownReady;

            // A positive duration means the cooldown is still running from an earlier claim, so
            // the countdown starts in place of the button.
            int duration = _cooldownController.GetDuration(_id);

            if (duration > 0)
            {
                SetCountState(true);
                _countDown.SetCountdown(duration);
            }
        }

        /// <summary>
        /// Removing the handlers stops the signals from calling into a destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            _cooldownReadySignal.Event -= CooldownReady;

            _cooldownErrorSignal.Event -= HandleCooldownError;
        }

        public void OnFreeGemsClick()
        {
            // The button stays disabled while the ad plays, so repeated taps cannot start a second
            // ad.
            _button.interactable = false;

            _adController.ShowVideoAd(false)
                .Done(resolved =>
                {
                    if (resolved)
                    {
                        OnVideoAdSucces();
                    }
                    else
                    {
                        // If the ad was not completed, the button is enabled again so the player
                        // can retry.
                        _button.interactable = true;
                    }
                });
        }

        private void CooldownReady(uint id)
        {
            if (id == _id)
            {
                SetCountState(false);
            }
        }

        private void HandleCooldownError(uint id, int duration)
        {
            if (id == _id)
            {
                SetCountState(true);
                _countDown.SetCountdown(duration);
            }
        }

        /// <summary>
        /// True shows the countdown and hides and disables the button. False does the reverse.
        /// </summary>
        private void SetCountState(bool value)
        {
            _button.gameObject.SetActive(!value);
            _button.interactable = !value;
            _countDown.gameObject.SetActive(value);
        }

        private void OnVideoAdSucces()
        {
            // The button stays hidden while the credit request runs; a failed request shows it
            // again, unless a cooldown error showed the countdown instead.
            _button.gameObject.SetActive(false);

            // The requested amount comes from _minMaxAmount through the RandomRange and RoundTo(5)
            // extensions.
            _backendService.GetCreditsFromAd(_minMaxAmount.RandomRange().RoundTo(5))
                .Then(vo =>
                {
                    // Recording the cooldown in the controller lets a later Start find the
                    // remaining time and show the countdown again.
                    _cooldownController.SetCooldown(_id, _duration);

                    _countDown.gameObject.SetActive(true);
                    _countDown.SetCountdown(_duration);
                })
                .Catch(ex => SetCountState(_countDown.gameObject.activeSelf));
        }
    }
}
