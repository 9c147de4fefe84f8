/*
 * Keeps per-sequence step counts in memory and writes them to the player profile under a fixed
 * file id. Steps only move forward: SetProgress keeps the larger of the stored and new step, then
 * saves at once, while a reset clears memory without saving.
 */
using Common.User;
using UnityEngine;
using Zenject;

namespace SeldeTra.Tutorial
{
    public sealed class TutorialProgress
    {
        private const string _profileId = "tutorialprogress.json";

        private readonly ProfileManager _profileManager;

        private TutorialProgressVO _vo;

        [Inject]
        public TutorialProgress(ProfileManager profileManager)
        {
            _profileManager = profileManager;
            // Until RestoreSavedStats runs, reads go to this shared empty instance.
            _vo = _nullProgessVO;
        }

        private static readonly TutorialProgressVO _nullProgessVO = new TutorialProgressVO();

        public void RestoreSavedStats()
        {
            // A null read starts from empty progress.
            _vo = _profileManager.ReadFromProfile<TutorialProgressVO>(_profileId) ?? new TutorialProgressVO();
        }

        public void ResetStats()
        {
            _vo = new TutorialProgressVO();
        }

        public int GetProgress(ITutorialSequence sequence)
        {
            var key = sequence.GetId();
            // A sequence with no entry is at step 0.
            return _vo.steps.ContainsKey(key) ? _vo.steps[key] : 0;
        }

        public void SetProgress(ITutorialSequence sequence, int step)
        {
            var key = sequence.GetId();
            // For example, stored 4 with step 2 stays 4, while step 6 stores 6; either way the
            // whole record is saved.
            _vo.steps[key] = _vo.steps.ContainsKey(key) ? Mathf.Max(_vo.steps[key], step) : step;
            SaveStats();
        }

        private void SaveStats()
        {
            _profileManager.WriteToProfile(_vo, _profileId);
        }
    }

    public class TutorialProgressVO
    {
        public TutorialProgressVO()
        {
            steps = new System.Collections.Generic.Dictionary<string, int>();
        }

        public System.Collections.Generic.Dictionary<string, int> steps { get; set; }
    }
}
