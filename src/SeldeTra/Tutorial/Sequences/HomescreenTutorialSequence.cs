/*
 * Single-step tutorial: when the launch app is launched it shows homescreen_returned_1, and the
 * sequence is then complete.
 */
using System.Collections.Generic;
using RSG;
using Zenject;

namespace SeldeTra.Tutorial.Sequences
{
  public class HomescreenTutorialSequence : BaseTutorialSequence
  {
    [Inject]
    public HomescreenTutorialSequence(AllSeldeTra allSeldeTra)
    {
      _sequenceSteps = new List<System.Func<IPromise>>
        {
          () => WaitForAppLaunched(allSeldeTra.LaunchApp).Then(
                 () => ShowDialogue("homescreen_returned_1"))
        };
    }

    public class Factory : Factory<HomescreenTutorialSequence>
    {
    }
  }
}
