/*
 * Daily reward tutorial in two steps, each waiting for a launch of the daily reward app and then
 * showing its own dialogue. The second dialogue therefore needs a later launch than the first.
 */
using System.Collections.Generic;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public class DailyRewardTutorialSequence : BaseTutorialSequence
  {
    [Inject]
    public DailyRewardTutorialSequence(AllSeldeTra allSeldeTra)
    {
      _sequenceSteps = new List<System.Func<IPromise>>
        {
          () => WaitForAppLaunched(allSeldeTra.DailyRewardApp).Then(
                 () => ShowDialogue("daily_reward _1")),
          () => WaitForAppLaunched(allSeldeTra.DailyRewardApp).Then(
                 () => ShowDialogue("daily_reward _2"))
        };
    }

    public class Factory : Factory<DailyRewardTutorialSequence>
    {
    }
  }
}
