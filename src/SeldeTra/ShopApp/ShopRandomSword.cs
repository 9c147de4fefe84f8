/*
 * Free-sword card paid for by a video ad. A successful ad opens the carousel with the injected
 * swords, and picking one claims it from the backend and starts a cooldown under _id. While that
 * cooldown runs, the button is replaced by a countdown. Cooldown-ready and cooldown-error signals
 * for _id switch the card back to the button or to a server-given countdown; Construct subscribes
 * to both, and OnDestroy detaches them.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Content;
using GalnoRex;
using GalnoRex.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.ShopApp
{
	public class ShopRandomSword : MonoBehaviour
	{
		const uint _id = 2;

		[SerializeField]
		Button _button;
		[SerializeField]
		CountDown _countDown;
		[Tooltip("cooldown in seconds")][SerializeField]
		int _duration = 86400;

		CooldownController _cooldownController;
		AdController _adController;
		CooldownReadySignal _cooldownReadySignal;
		BackendService _backendService;
		ShopRandomSwordCarousel _carousel;
		IEnumerable<Sword> _swords;

        CooldownErrorSignal _cooldownErrorSignal;

		[Inject]
		void Construct(IEnumerable<Sword> swords, CooldownController cooldownController, AdController adController, CooldownReadySignal cooldownReadySignal, BackendService backendService, ShopRandomSwordCarousel carousel, CooldownErrorSignal cooldownErrorSignal)
		{
			_cooldownController = cooldownController;
			_adController = adController;
			_cooldownReadySignal = cooldownReadySignal;

            _cooldownErrorSignal = cooldownErrorSignal;

			_cooldownReadySignal.Event += CooldownReady;
            _cooldownErrorSignal.Event += HandleCooldownError;

			_backendService = backendService;
			_carousel = carousel;
			_swords = swords;
		}

		void Start()
		{
			// A cooldown still running shows the countdown right away; zero or less leaves the
			// button visible.
			var duration = _cooldownController.GetDuration(_id);

			if (duration > 0) {
				SetCountState(true);
				_countDown.SetCountdown(duration, null);
			}
		}

		void OnDestroy()
		{
			_cooldownReadySignal.Event -= CooldownReady;
			_cooldownErrorSignal.Event -= HandleCooldownError;
		}

		public void OnFreeSwordClick()
		{
			// Disabled during the ad so repeated taps cannot start another one; re-enabled only if
			// the ad does not resolve true.
			_button.interactable = false;
			_adController.ShowVideoAd(false).Done(resolved => {
				if (resolved) {
					OnVideoAdSucces();
				}
				else {
					_button.interactable = true;
				}
			});
		}

		void CooldownReady(uint id)
		{
			// Signals for other cooldown ids are ignored.
			if (id == _id) {
				SetCountState(false);
			}
		}

		void HandleCooldownError(uint id, int duration)
		{
			if (id == _id) {
				SetCountState(true);
				_countDown.SetCountdown(duration, null);
			}
		}

		/// <summary>
		/// true hides the button and shows the countdown; false does the reverse.
		/// </summary>
		void SetCountState(bool value)
		{
			_button.gameObject.SetActive(!value);
			_button.interactable = !value;

			_countDown.gameObject.SetActive(value);
		}

		void OnVideoAdSucces()
		{
			_button.gameObject.SetActive(false);
			_carousel.Initialize(_swords);
			_carousel.OnSwordSelected.AddListener(OnSwordSelected);
		}

		void OnSwordSelected(int index)
		{
			// The carousel's index is read as a position in _swords, so the carousel must list
			// them in the same order.
			var swords = _swords.ToArray();

			// The cooldown and countdown start only after the backend confirms the sword; a failed
			// request leaves them unchanged.
			_backendService.GetSwordFromAd(swords[index].Id).Done(vo => {
				_cooldownController.SetCooldown(_id, _duration);
                _countDown.gameObject.SetActive(true);
                _countDown.SetCountdown(_duration, null);
			});
		}

		/// <summary>
		/// Lets the installer create this card from a prefab with the ad sword list as its runtime
		/// argument.
		/// </summary>
		public class Factory : Zenject.Factory
			<System.Collections.Generic.IEnumerable<Sword>, ShopRandomSword>
		{ }
	}
}
