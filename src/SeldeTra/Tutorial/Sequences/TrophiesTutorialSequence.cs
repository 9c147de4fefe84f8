/*
 * A single-step tutorial that waits for a TrophiesApp launch and then shows trophies_1. The step
 * lambda captures allSeldeTra instead of storing it.
 */
using System;
using System.Collections.Generic;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public class TrophiesTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<TrophiesTutorialSequence> { }

        [Zenject.Inject]
        public TrophiesTutorialSequence(AllSeldeTra allSeldeTra)
        {
            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForAppLaunched(allSeldeTra.TrophiesApp)
                    .Then(() => ShowDialogue("trophies_1"))
            };
        }
    }
}
