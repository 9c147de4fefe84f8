/*
 * Shows the player's owned swords one at a time in name order, sliding the old view out and a new
 * one in. Picking a sword turns the LetterWheel to its initial. A letter settled on the wheel
 * jumps to the first sword with that initial. _currentIndex and _currentSword track the shown
 * sword, and the next/previous steps move the index by delta and play a matching sound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using DG.Tweening;
using SeldeTra.History;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CalvaVan.SeldeTra.SwordCollectionApp
{
	public class MySwordsView : MonoBehaviour
	{
		[SerializeField] private RectTransform _swordsParent;
		[SerializeField] private TMP_Text _currentSwordName;
		[SerializeField] private TMP_Text _currentIndexText;
		[SerializeField] private LetterWheel _letterWheel;
		[SerializeField] [SoundFile("sword")] private AudioClip _nextSwordSound;
		[SerializeField] [SoundFile("sword")] private AudioClip _previousSwordSound;
		private OwnedSwordView.Factory _ownedSwordViewFactory;
		private Sword _currentSword;
		private int _currentIndex;
		private OwnedSwordView _currentSwordView;
		private List<Sword> _ownedSwords;
		private SwordAppController _swordAppController;
		private SoundManager _soundManager;

		/// <summary>
		/// Holds the sign of the last step (1 or −1), which sets the side that views enter from and
		/// leave toward. Letter jumps reuse the last value.
		/// </summary>
		private float _tweenAnchorPosScale = 1;
		private ShowSwordDetailsCommand _showSwordDetailsCommand;

		[Inject]
		private void Construct(OwnedSwordView.Factory ownedSwordViewFactory, ShowSwordDetailsCommand showSwordDetailsCommand, SwordAppController swordAppController, SoundManager soundManager)
		{
			_ownedSwordViewFactory = ownedSwordViewFactory;
			_showSwordDetailsCommand = showSwordDetailsCommand;
			_swordAppController = swordAppController;
			_soundManager = soundManager;
		}

		private void Start()
		{
			_letterWheel.LetterWasSelected += HandleLetterWasSelected;
			// Needs the wheel subscription first, so that later wheel selections reach this view.
			UpdatededSwordRepository();
		}

		private void UpdatededSwordRepository()
		{
			_ownedSwords = _swordAppController.GetOwnedSwords().OrderBy(s => s.Name).ToList();
			SetCurrentSword(0);
		}

		private void OnDestroy()
		{
			_letterWheel.LetterWasSelected -= HandleLetterWasSelected;
		}

		public void ShowSelectedSwordDetails()
		{
			_showSwordDetailsCommand.Execute(_currentSword);
		}

		public void ShowNextSword(int delta = 1)
		{
			_tweenAnchorPosScale = Mathf.Sign(delta);
			SetCurrentSword(_currentIndex + delta);
			_soundManager.PlaySfx(delta > 0 ? _nextSwordSound : _previousSwordSound);
		}

		private void SetCurrentSword(int index)
		{
			Sword sword = _ownedSwords.ElementAtCycled(index);
			SetCurrentSword(sword);
		}

		private void SetCurrentSword(Sword sword)
		{
			// The index is updated before the early return, so it stays right even when the same
			// sword is chosen again.
			_currentIndex = _ownedSwords.IndexOf(sword);
			if (_currentSword == sword)
				return;
			
			// The old view slides out and destroys its GameObject when that tween completes.
			if(_currentSwordView != null)
				HideSword(_currentSwordView.transform as RectTransform);
			
			_currentSwordView = _ownedSwordViewFactory.Create(sword);
			_currentSwordView.transform.SetParent(_swordsParent, false);
			ShowSword(_currentSwordView.transform as RectTransform);
			_currentSword = sword;
			_currentSwordName.text = sword.Name;
			// Only turns the wheel. LetterWasSelected fires only from the wheel's drag-release
			// tween, so this does not loop back.
			_letterWheel.FocusOnLetter(_currentSword.Name[0]);
			// For example, index 4 of 37 swords shows "005/037".
			_currentIndexText.text = $"{(_currentIndex + 1):000}/{_ownedSwords.Count:000}";
		}

		private void HandleLetterWasSelected(char letter)
		{
			// _ownedSwords is sorted by name, so this picks the alphabetically first sword with
			// that initial.
			var sword = _ownedSwords.FirstOrDefault(s => s.Name[0] == letter);
			if (sword != null)
			{
				SetCurrentSword(sword);
			}
		}

		public void ShowSword(RectTransform rectTransform)
		{
			// From() plays the tween in reverse, from the offset to the current anchor. With a
			// scale of +1 the view enters from the positive side, where HideSword sends old views
			// to the negative side.
			TweenShortCuts.DOAnchorX(rectTransform, new Vector2(1.5f, 1.5f) * _tweenAnchorPosScale, 0.5f, false).From().SetEase(Ease.OutBack).SetId(rectTransform);
		}
		
		public void HideSword(RectTransform rectTransform)
		{
			TweenShortCuts.DOAnchorX(rectTransform, -new Vector2(1.5f, 1.5f) * _tweenAnchorPosScale, 0.2f, false).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				Destroy(rectTransform.gameObject);
			}).SetId(rectTransform);
		}
	}
}
