/*
 * A two-step tutorial in which both steps wait for a ShopApp launch, the first then showing shop_1
 * and the second shop_2.
 */
using System;
using System.Collections.Generic;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public class ShopTutorialSequence : BaseTutorialSequence
    {
        public class Factory : Zenject.Factory<ShopTutorialSequence> { }

        [Zenject.Inject]
        public ShopTutorialSequence(AllSeldeTra allSeldeTra)
        {
            // The entries are separate factories, so each builds its own wait when invoked instead
            // of sharing one promise.
            _sequenceSteps = new List<Func<IPromise>>
            {
                () => WaitForAppLaunched(allSeldeTra.ShopApp).Then(() => ShowDialogue("shop_1")),
                () => WaitForAppLaunched(allSeldeTra.ShopApp).Then(() => ShowDialogue("shop_2")),
            };
        }
    }
}
