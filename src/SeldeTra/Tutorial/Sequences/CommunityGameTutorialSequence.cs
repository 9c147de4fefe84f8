/*
 * Two-step community challenge tutorial: each step waits for a launch of the community challenge
 * app, then shows the challenge_1 or challenge_2 dialogue. The second wait begins only after the
 * first step finished, so its dialogue needs a later launch.
 */
using System.Collections.Generic;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public class CommunityGameTutorialSequence : BaseTutorialSequence
  {
    [Inject]
    public CommunityGameTutorialSequence(AllSeldeTra allSeldeTra)
    {
      _sequenceSteps = new List<System.Func<IPromise>>
        {
          () => WaitForAppLaunched(allSeldeTra.CommunityChallengeApp).Then(
                 () => ShowDialogue("challenge_1")),
          () => WaitForAppLaunched(allSeldeTra.CommunityChallengeApp).Then(
                 () => ShowDialogue("challenge_2"))
        };
    }

    public class Factory : Factory<CommunityGameTutorialSequence>
    {
    }
  }
}
