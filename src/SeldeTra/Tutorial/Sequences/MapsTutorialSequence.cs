/*
 * A three-step tutorial for the maps app. A MapsApp launch shows maps_1, then
 * WaitForLocationViewed and WaitForLocationExplored each chain their own dialogue, maps_location
 * and maps_explore.
 */
using System;
using System.Collections.Generic;
using CalvaVan.SeldeTra.MapsApp;
using RSG;
using CalvaVan.SeldeTra.MapsApp.Popups;
using CalvaVan.SeldeTra.MapsApp.Pages;
using Common.Content;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class MapsTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<MapsTutorialSequence> { }

        private readonly MapLocationViewedSignal _mapLocationViewedSignal;
        private readonly MapLocationExploredSignal _mapLocationExploredSignal;

        /// <summary>
        /// allSeldeTra is not stored; only the first step's lambda captures it. Both signals are
        /// kept in fields. The id and location that the later waits resolve with are ignored.
        /// </summary>
        [Zenject.Inject]
        public MapsTutorialSequence(MapLocationViewedSignal mapLocationViewedSignal, MapLocationExploredSignal mapLocationExploredSignal, AllSeldeTra allSeldeTra)
        {
            _mapLocationViewedSignal = mapLocationViewedSignal;
            _mapLocationExploredSignal = mapLocationExploredSignal;

            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForAppLaunched(allSeldeTra.MapsApp)
                    .Then(() => ShowDialogue("maps_1")),
                () => WaitForLocationViewed()
                    .Then(id => ShowDialogue("maps_location")),
                () => WaitForLocationExplored()
                    .Then(location => ShowDialogue("maps_explore")),
            };
        }
    }
}
