/*
 * Step waits for the top-bar tutorial, one on the set-display-name signal and one on the
 * inventory-viewed signal. Each resolves a promise from GetStepPromise with no value and
 * unsubscribes its handler in Finally once that promise settles.
 */
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
    public partial class TopBarTutorialSequence
    {
        private IPromise WaitForDisplayNameSet()
        {
            var p = GetStepPromise();

            void Act()
            {
                p.Resolve();
            }
            _setDisplayNameViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_setDisplayNameViewedSignal != null)
                {
                    _setDisplayNameViewedSignal.Event -= Act;
                }
            });

            return p;
        }

        /// <summary>
        /// Waits for the next inventory view, then shows the dialogue with the given tag.
        /// </summary>
        private IPromise WaitForInventoryViewed(string dialogueTag)
        {
            var p = GetStepPromise();

            void Act()
            {
                p.Resolve();
            }
            _inventoryViewedSignal.Event += Act;
            p.Finally(() =>
            {
                if (_inventoryViewedSignal != null)
                {
                    _inventoryViewedSignal.Event -= Act;
                }
            });

            // Callers get the promise chained from p, so they carry on only once ShowDialogue has
            // run after the view, not on the view alone.
            return p.Then(() => ShowDialogue(dialogueTag));
        }
    }
}
