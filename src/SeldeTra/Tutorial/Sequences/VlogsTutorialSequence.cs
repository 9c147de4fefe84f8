/*
 * A one-step tutorial that shows videos_vlogs_1 once WaitForVlogPageViewed resolves.
 */
using System;
using System.Collections.Generic;
using CalvaVan.SeldeTra.VlogApp;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class VlogsTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<VlogsTutorialSequence> { }

        private readonly VlogsPageViewedSignal _vlogsPageViewedSignal;

        [Zenject.Inject]
        public VlogsTutorialSequence(VlogsPageViewedSignal vlogsPageViewedSignal)
        {
            _vlogsPageViewedSignal = vlogsPageViewedSignal;

            // The step is a factory, so no wait begins until it is invoked. The injected
            // VlogsPageViewedSignal is kept in a field.
            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForVlogPageViewed()
                    .Then(() => ShowDialogue("videos_vlogs_1"))
            };
        }
    }
}
