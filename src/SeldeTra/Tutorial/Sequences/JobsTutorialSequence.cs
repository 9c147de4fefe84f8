/*
 * Runs the adventure jobs tutorial in five steps. The first two listen to _quavaVioDidLaunchSignal
 * for ForHireApp launches and split on the owned sword count from SwordAppController at a
 * threshold of 6. Each unsubscribes when its promise settles. The later steps chain a dialogue
 * after WaitForAdventureJobsViewed, WaitForSwordSelectViewed and WaitForAdventureJobStarted,
 * ignoring the id that the last one resolves with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVan.SeldeTra.AdventureJobsApp;
using RSG;
using CalvaVan.SeldeTra.SwordCollectionApp;
using CalvaVan.Utils;
using Common.Content;
using CalvaVan.SeldeTra.AdventureJobsApp.Popups;
using CalvaVan.SeldeTra.AdventureJobsApp.Pages;
using Common.Signals;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class JobsTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<JobsTutorialSequence> { }

        private readonly AllSeldeTra _allApps;
        private readonly SwordAppController _swordAppController;
        private readonly AdventureJobsPageViewedSignal _adventureJobsPageViewedSignal;
        private readonly AdventureJobsSwordSelectPageViewedSignal _adventureJobsSwordSelectPageViewedSignal;
        private readonly AdventureJobStartedSignal _adventureJobStartedSignal;

        [Zenject.Inject]
        public JobsTutorialSequence(AllSeldeTra allApps, SwordAppController swordAppController, AdventureJobsPageViewedSignal adventureJobsPageViewedSignal, AdventureJobsSwordSelectPageViewedSignal adventureJobsSwordSelectPageViewedSignal, AdventureJobStartedSignal adventureJobStartedSignal)
        {

            _allApps = allApps;
            _swordAppController = swordAppController;
            _adventureJobsPageViewedSignal = adventureJobsPageViewedSignal;
            _adventureJobsSwordSelectPageViewedSignal = adventureJobsSwordSelectPageViewedSignal;
            _adventureJobStartedSignal = adventureJobStartedSignal;
            // The first entry has no chained dialogue because WaitAppEnterWithoutSwords shows its
            // own dialogue only when the sword count calls for it.
            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitAppEnterWithoutSwords(),
                () => WaitForAdventureJobsUnlock()
                    .Then(() => ShowDialogue("jobs_returned_warriors")),
                () => WaitForAdventureJobsViewed()
                    .Then(() => ShowDialogue("jobs_warriorjobs_1")),
                () => WaitForSwordSelectViewed()
                    .Then(() => ShowDialogue("jobs_warriorjobs_choose")),
                () => WaitForAdventureJobStarted()
                    .Then(id => ShowDialogue("jobs_warriorjobs_2")),
            };
        }

        /// <summary>
        /// Resolves on the first ForHireApp launch whatever the sword count, first showing
        /// jobs_returned_1 if fewer than 6 swords are owned. For example, 4 owned swords give the
        /// dialogue and then resolve, while 6 resolve silently. Launches of other apps are ignored.
        /// The owned swords are counted again on each qualifying launch.
        /// </summary>
        protected IPromise WaitAppEnterWithoutSwords()
        {
            var p = GetStepPromise();

            Action<SeldeTraettings> action = (launchedApp) =>
            {
                if (launchedApp == _allApps.ForHireApp)
                {
                    if (_swordAppController.GetOwnedSwords().Count() < 6)
                    {
                        ShowDialogue("jobs_returned_1");
                    }
                    p.Resolve();
                }
            };

            _quavaVioDidLaunchSignal.Event += action;

            // Finally runs on resolve or reject, so the launch handler is detached once the step
            // ends, whichever way it ends.
            p.Finally(() =>
            {
                if (_quavaVioDidLaunchSignal != null)
                {
                    _quavaVioDidLaunchSignal.Event -= action;
                }
            });

            return p;
        }

        /// <summary>
        /// Its check complements the previous step's: it resolves only on a ForHireApp launch when
        /// at least 6 swords are owned. With 5 swords, each launch is ignored and the step keeps
        /// waiting until a later launch finds 6 or more.
        /// </summary>
        protected IPromise WaitForAdventureJobsUnlock()
        {
            var p = GetStepPromise();

            Action<SeldeTraettings> action = (launchedApp) =>
            {
                if (launchedApp == _allApps.ForHireApp && _swordAppController.GetOwnedSwords().Count() >= 6)
                {
                    p.Resolve();
                }
            };

            _quavaVioDidLaunchSignal.Event += action;

            p.Finally(() =>
            {
                if (_quavaVioDidLaunchSignal != null)
                {
                    _quavaVioDidLaunchSignal.Event -= action;
                }
            });

            return p;
        }
    }
}
