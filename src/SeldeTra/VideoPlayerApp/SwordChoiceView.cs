/*
 * Fills two option buttons from one choice. Each option's sword id is looked up in the sword
 * repository, and both buttons get the same choice object to report to.
 */
using UnityEngine;
using Zenject;
using Common.Content;
using Common.Repositories;
using TMPro;

namespace SeldeTra.VideoPlayerApp
{
    public class SwordChoiceView : MonoBehaviour
    {
        [SerializeField] private SwordChoiceOption _optionA;
        [SerializeField] private SwordChoiceOption _optionB;
        
        private SwordRepository _swordRepository;

        [Inject]
        private void Construct(SwordRepository swordRepository)
        {
            _swordRepository = swordRepository;
        }
        
        public void SetChoice(VideoSequenceChoice choice)
        {
            var swordA = _swordRepository.GetSwordById(choice.OptionA.SwordId);
            var swordB = _swordRepository.GetSwordById(choice.OptionB.SwordId);

            _optionA.SetChoice(swordA, choice);
            _optionB.SetChoice(swordB, choice);
        }
    }
}
