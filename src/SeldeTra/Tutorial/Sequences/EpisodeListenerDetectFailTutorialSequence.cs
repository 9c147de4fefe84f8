/*
 * One-step tutorial that shows collect_2 after episode detection fails with the message WaitDay.
 * WaitForEpisodeDetectFail wraps the failure signal in a step promise, so Stop can cancel the
 * wait.
 */
using System;
using System.Collections.Generic;
using SeldeTra.EpisodeListenerApp;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public class EpisodeListenerDetectFailTutorialSequence : BaseTutorialSequence
  {
    private readonly EpisodeDetectionFailedSignal _episodeDetectFailedSignal;

    [Inject]
    public EpisodeListenerDetectFailTutorialSequence(EpisodeDetectionFailedSignal episodeDetectFailedSignal)
    {
      _episodeDetectFailedSignal = episodeDetectFailedSignal;

      _sequenceSteps = new List<Func<IPromise>>
      {
        () => WaitForEpisodeDetectFail().Then(
               () => ShowDialogue("collect_2"))
      };
    }

    /// <summary>
    /// Other failure messages leave the promise pending. The handler is removed in Finally, whether
    /// the promise resolves or Stop rejects it.
    /// </summary>
    private IPromise WaitForEpisodeDetectFail()
    {
      var p = GetStepPromise();

      void Act(string message)
      {
	if (message == "WaitDay")
        {
          p.Resolve();
        }
      }
      _episodeDetectFailedSignal.Event += Act;
      p.Finally(() =>
      {
	if (_episodeDetectFailedSignal != null)
	{
        	_episodeDetectFailedSignal.Event -= Act;
	}
      });

      return p;
    }

    public class Factory : Factory<EpisodeListenerDetectFailTutorialSequence>
    {
    }
  }
}
