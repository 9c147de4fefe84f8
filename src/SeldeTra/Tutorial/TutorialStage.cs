/*
 * Groups tutorial sequences into one unit that itself implements ITutorialSequence. Start runs all
 * sequences together and resolves once every one has resolved, and the stage counts as complete
 * only when every sequence does.
 */
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;

namespace SeldeTra.Tutorial
{
    public sealed class TutorialStage : ITutorialSequence
    {
        private HashSet<ITutorialSequence> _tutorialSequences;

        private readonly string _id;

        public TutorialStage(string id, params ITutorialSequence[] tutorialSequences)
        {
            _id = id;
            // The HashSet drops a sequence passed twice, so it is started only once.
            _tutorialSequences = new HashSet<ITutorialSequence>(tutorialSequences);
        }

        public IPromise Start()
        {
            var promise = Promise.All(_tutorialSequences.Select(t => t.Start()));

            // The logging catch branches off, and the original promise is returned, so callers
            // still see the rejection.
            promise.Catch(ex => { Debug.LogFormat("Tutorial stage cancelled: {0}", _id); });

            return promise;
        }

        public void Stop()
        {
            foreach (var sequence in _tutorialSequences)
            {
                sequence.Stop();
            }
        }

        public bool IsComplete()
        {
            // An empty stage counts as complete, since All is true over no items.
            return _tutorialSequences.All(sequence => sequence.IsComplete());
        }

        public string GetId() { return _id; }
    }
}
