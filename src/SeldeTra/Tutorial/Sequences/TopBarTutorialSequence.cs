/*
 * A three-step tutorial for the top bar: WaitForDisplayNameSet runs first, then
 * WaitForInventoryViewed runs twice with the dialogue keys top_bar_returned_1 and
 * top_bar_returned_2.
 */
using System;
using System.Collections.Generic;
using CalvaVan.SeldeTra.TopBar;
using RSG;
using CalvaVan.SeldeTra.TopBar.Popups;
using Common.User;
using CalvaVan.Utils;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class TopBarTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<TopBarTutorialSequence> { }

        private readonly SetDisplayNameViewedSignal _setDisplayNameViewedSignal;
        private readonly InventoryViewedSignal _inventoryViewedSignal;
        private readonly PlayerController _playerController;

        [Zenject.Inject]
        public TopBarTutorialSequence(PlayerController playerController, SetDisplayNameViewedSignal setDisplayNameViewedSignal, InventoryViewedSignal inventoryViewedSignal)
        {
            _playerController = playerController;
            _setDisplayNameViewedSignal = setDisplayNameViewedSignal;
            _inventoryViewedSignal = inventoryViewedSignal;

            // No ShowDialogue is chained onto these steps; the dialogue keys are passed into the
            // wait helpers instead. The PlayerController and both signals are stored in fields.
            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForDisplayNameSet(),
                () => WaitForInventoryViewed("top_bar_returned_1"),
                () => WaitForInventoryViewed("top_bar_returned_2"),
            };
        }
    }
}
