using Common.Signals;
using UnityEngine;
using Zenject;

/// <summary>
/// Sits in the Main scene and turns the engine's application pause and resume into signals.
/// </summary>
public class AppPauseRelay : MonoBehaviour
{
	[Inject]
	private AppDidPauseSignal.Trigger _appDidPauseTrigger;
	[Inject]
	private AppDidResumeSignal.Trigger _appDidResumeTrigger;

	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused) _appDidPauseTrigger.Fire();
		else _appDidResumeTrigger.Fire();
	}
}
