/*
 * Episode listener tutorial in two steps: the first launch of the episode listener app shows
 * collect_1, and a later launch, after that step completes, shows collect_3.
 */
using System.Collections.Generic;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public class EpisodeListenerTutorialSequence : BaseTutorialSequence
  {
    [Inject]
    public EpisodeListenerTutorialSequence(AllSeldeTra allSeldeTra)
    {
      _sequenceSteps = new List<System.Func<IPromise>>
        {
          () => WaitForAppLaunched(allSeldeTra.EpisodeListenerApp).Then(
                 () => ShowDialogue("collect_1")),
          () => WaitForAppLaunched(allSeldeTra.EpisodeListenerApp).Then(
                 () => ShowDialogue("collect_3"))
        };
    }

    public class Factory : Factory<EpisodeListenerTutorialSequence>
    {
    }
  }
}
