/*
 * A one-step tutorial that shows the magiswords_sword dialogue once WaitForSwordDetailsViewed
 * resolves. The sword it resolves with is ignored.
 */
using System;
using System.Collections.Generic;
using CalvaVan.SeldeTra.SwordCollectionApp;
using RSG;
using CalvaVan.SeldeTra.SwordCollectionApp.Pages;
using Common.Content;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class SwordCollectionDetailViewedTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<SwordCollectionDetailViewedTutorialSequence> { }

        private readonly SwordDetailsViewedSignal _swordDetailsViewedSignal;

        [Zenject.Inject]
        public SwordCollectionDetailViewedTutorialSequence(SwordDetailsViewedSignal swordDetailsViewedSignal)
        {

            // The signal is kept in a field; the constructor does not otherwise use it.
            _swordDetailsViewedSignal = swordDetailsViewedSignal;

            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForSwordDetailsViewed()
                    .Then(sword => ShowDialogue("magiswords_sword"))
                
            };
        }
    }
}
