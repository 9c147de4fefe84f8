/*
 * A one-step tutorial that shows magiswords_levelup once WaitForSwordMerge resolves, ignoring the
 * sword it resolves with.
 */
using System;
using System.Collections.Generic;
using CalvaVan.SeldeTra.SwordCollectionApp;
using RSG;
using CalvaVan.SeldeTra.SwordCollectionApp.Specialisations;
using CalvaVan.SeldeTra.SwordCollectionApp.Pages;
using Common.Content;
using Common.Signals;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class SwordLevelUpTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<SwordLevelUpTutorialSequence> { }

        private readonly SwordFusedSignal _swordFusedSignal;

        [Zenject.Inject]
        public SwordLevelUpTutorialSequence(SwordFusedSignal swordFusedSignal)
        {
            // The injected SwordFusedSignal is kept in a field; the constructor does not otherwise
            // use it.
            _swordFusedSignal = swordFusedSignal;

            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForSwordMerge()
                    .Then(sword => ShowDialogue("magiswords_levelup"))
            };
        }
    }
}
