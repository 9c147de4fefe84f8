/*
 * Shows one character message with an animator and waits for the player to dismiss it. Display
 * triggers Show, loads the character picture and returns a promise. OnTap, which Update calls
 * while any key is held, resolves it. Hide triggers the Hide animation and returns a promise that
 * completes once the animator reaches the hidden state.
 */
using RSG;
using TMPro;
using System;

using Zenject;
using Common.Download;
using DG.Tweening;
using Common.Content;
using DialogueSystem;
using CalvaVan.Utils;
using GalnoRex.Content;
using Common.User;
using Localization;

using UnityEngine;
using UnityEngine.UI;

public class MessageDisplay : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private RawImage _characterImage;

	[SerializeField]
	private TMP_Text _textfield;

	private ImageDownloadSpinner _imageDownloader;
	/// <summary>
	/// Each Display replaces this promise, so only the most recent display can be resolved.
	/// </summary>
	private Promise _displayPromise;
	private DateTime _displayTime;
	private bool _showing;
	private IPromiseTimer _promiseTimer;

	private readonly int _showHash = Animator.StringToHash("Show");
	private readonly int _hideHash = Animator.StringToHash("Hide");
	private readonly int _hidingState = Animator.StringToHash("Base Layer.Hidden");

	[Inject]
	private void Construct(ImageDownloadSpinner imageDownloader, IPromiseTimer promiseTimer)
	{
		_imageDownloader = imageDownloader;
		_promiseTimer = promiseTimer;
	}

	private void Update()
	{
		// A held key calls OnTap every frame, but the _showing flag limits it to one resolve per
		// display.
		if (Input.anyKey)
		{
			OnTap();
		}
	}

	public IPromise Display(Character character, string text)
	{
		_animator.SetTrigger(_showHash);
		_showing = true;
		_displayTime = DateTime.Now;
		_displayPromise = new Promise();

		if (character != null)
		{
			_imageDownloader.DownloadTo(character.ContactImage, _characterImage);
		}
		else
		{
			// With no character, the picture is hidden instead of downloaded.
			_characterImage.enabled = false;
		}
		
		_textfield.SetText(text);

		return _displayPromise;
	}

	public void OnTap()
	{
		if (!_showing)
		{
			return;
		}

		// Ignore input arriving right after the message was opened
		if ((DateTime.Now - _displayTime).TotalSeconds < 0.3f)
		{
			return;
		}

		// The flag is cleared before resolving, so taps in later frames cannot resolve the same
		// promise again.
		_showing = false;
		_displayPromise.Resolve();
	}

	public IPromise Hide()
	{
		_animator.SetTrigger(_hideHash);
		// The timer polls the predicate until the animator is in the Hidden state, so callers wait
		// for the whole hide animation.
		var waitUntilHidden = _promiseTimer.WaitUntil(i => _animator.IsInState(_hidingState));
		waitUntilHidden.Done();
		return waitUntilHidden;
	}
}
