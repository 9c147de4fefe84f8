/*
 * Videos tutorial in two steps: a launch of the videos app shows videos_cyoa_1, and a launch after
 * that step finished shows videos_cyoa_2.
 */
using System.Collections.Generic;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public class EpisodeTutorialSequence : BaseTutorialSequence
  {
    [Inject]
    public EpisodeTutorialSequence(AllSeldeTra allSeldeTra)
    {
      _sequenceSteps = new List<System.Func<IPromise>>
        {
          () => WaitForAppLaunched(allSeldeTra.VideosApp).Then(
                 () => ShowDialogue("videos_cyoa_1")),
          () => WaitForAppLaunched(allSeldeTra.VideosApp).Then(
                 () => ShowDialogue("videos_cyoa_2"))
        };
    }

    public class Factory : Factory<EpisodeTutorialSequence>
    {
    }
  }
}
