/*
 * A one-step tutorial that shows the maps_info dialogue once WaitForDetailsViewed resolves,
 * ignoring the location value it resolves with. The injected MapLocationDetailsViewedSignal is
 * kept in a field.
 */
using System;
using System.Collections.Generic;
using RSG;
using CalvaVan.SeldeTra.MapsApp;
using Common.Content;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class MapsTutorialDetailViewedSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<MapsTutorialDetailViewedSequence> { }

        private readonly MapLocationDetailsViewedSignal _mapLocationDetailsViewedSignal;

        [Zenject.Inject]
        public MapsTutorialDetailViewedSequence(MapLocationDetailsViewedSignal mapLocationDetailsViewedSignal)
        {
            _mapLocationDetailsViewedSignal = mapLocationDetailsViewedSignal;

            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForDetailsViewed()
                    .Then(location => ShowDialogue("maps_info")),
            };
        }
    }
}
