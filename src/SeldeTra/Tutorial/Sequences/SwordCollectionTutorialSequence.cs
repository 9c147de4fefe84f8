/*
 * A two-step tutorial: a SwordCollectionApp launch shows magiswords_1, then WaitForMySwordsViewed
 * resolving shows magiswords_yourswords.
 */
using System;
using System.Collections.Generic;
using CalvaVan.SeldeTra.SwordCollectionApp;
using RSG;
using CalvaVan.SeldeTra.SwordCollectionApp.Pages;
using Common.Content;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class SwordCollectionTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<SwordCollectionTutorialSequence> { }

        private readonly MySwordsPageViewedSignal _mySwordsPageViewedSignal;

        /// <summary>
        /// allSeldeTra is not stored; only the first step's lambda captures it.
        /// MySwordsPageViewedSignal is kept in a field.
        /// </summary>
        [Zenject.Inject]
        public SwordCollectionTutorialSequence(MySwordsPageViewedSignal mySwordsPageViewedSignal, AllSeldeTra allSeldeTra)
        {

            _mySwordsPageViewedSignal = mySwordsPageViewedSignal;

            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForAppLaunched(allSeldeTra.SwordCollectionApp)
                    .Then(() => ShowDialogue("magiswords_1")),
                () => WaitForMySwordsViewed()
                    .Then(() => ShowDialogue("magiswords_yourswords")),
            };
        }
    }
}
