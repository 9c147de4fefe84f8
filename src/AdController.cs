/*
 * Connects a FreeWheelController on the same GameObject to promise-based video ads. When the
 * app-initialized signal fires, Init starts the controller and subscribes to its string callbacks.
 * ShowVideoAd tells SoundManager a video is playing, requests an ad and returns a promise. The
 * callbacks resolve that promise with true when the show ends, or with false on a failed request,
 * an error or an unrecognised message. Resolving it clears the video flag again.
 */
using System;
using Common.Signals;
using RSG;
using UnityEngine;
using Zenject;

public class AdController : MonoBehaviour
{
	private FreeWheelController _freeWheelController;
    private Promise<bool> _videoAdPromise;
    private AppDidInitializeSignal _appDidInitializeSignal;
    private SoundManager _soundManager;

    [Inject]
    private void Construct(AppDidInitializeSignal appDidInitializeSignal, SoundManager soundManager)
    {
        _appDidInitializeSignal = appDidInitializeSignal;
        // Init removes itself from the signal after it runs.
        appDidInitializeSignal.Event += Init;
        _soundManager = soundManager;
    }

    private void Init()
    {
        Debug.Log("<color=orange>Init freewheel</color>");

        _freeWheelController = GetComponent<FreeWheelController>();

        _freeWheelController.Init();

        _freeWheelController.OnFreeWheelCallback.AddListener(OnFreeWheelCallback);

        _appDidInitializeSignal.Event -= Init;
    }

	/// <summary>
	/// Needs Init to have run first, because that is where _freeWheelController is assigned. Each
	/// call replaces the stored promise, so callbacks only resolve the most recent one.
	/// </summary>
	public IPromise<bool> ShowVideoAd(bool promoAd=false)
	{
		_videoAdPromise = new Promise<bool>();
        _soundManager.VideoIsPlaying = true;

        if (promoAd)
        {
            _freeWheelController.RequestLoadingAd();
        }
        else
        {
            _freeWheelController.RequestPrerollAd();
        }

        // Runs once the promise resolves, whichever value it gets.
        _videoAdPromise.Done(b =>
        {
            _soundManager.VideoIsPlaying = false;
        });

		return _videoAdPromise;
	}


    void OnDisable()
    {
        _soundManager.VideoIsPlaying = false;
    }

	private void OnFreeWheelCallback(string msg)
	{
        // Callbacks that arrive with no request, or after the promise has settled, are ignored, so
        // a late ERROR after SHOW_ENDED cannot resolve the promise a second time.
        if (_videoAdPromise == null)
        {
            return;
        }

        if (_videoAdPromise.CurState != PromiseState.Pending)
        {
            return;
        }

		Debug.LogFormat("<color=orange>OnFreeWheelCallback::{0}</color>", msg);

		switch (msg)
		{
			case "SHOW_STARTED":
				break;
			case "SHOW_ENDED":
				GC.Collect();
				Resources.UnloadUnusedAssets();
				_videoAdPromise.Resolve(true);
				break;
			case "REQUEST_STARTED":
				break;
			case "REQUEST_ENDED":
				break;
			case "REQUEST_FAILED":
				_videoAdPromise.Resolve(false);
				break;
			case "SLOT_LOADED":
				break;
			case "ERROR":
				_videoAdPromise.Resolve(false);
				break;
			default:
				_videoAdPromise.Resolve(false);
				Debug.LogError("Unknown FreeWheel callback: " + msg);
				break;
		}
	}
    
}
