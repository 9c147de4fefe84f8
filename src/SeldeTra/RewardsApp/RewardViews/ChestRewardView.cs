using System.Linq;
using Common.Repositories;
using GalnoRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.RewardsApp.RewardViews
{
    /// <summary>
    /// The chest a reward-collection event hands out: the chest sprite of its level, the
    /// collection's name and the amount.
    /// </summary>
    public class ChestRewardView : MonoBehaviour
    {
        [SerializeField]
        private Image _chestImage;

        /// <summary>
        /// One sprite per chest level, level 1 first.
        /// </summary>
        [SerializeField]
        private Sprite[] _levelSprites;

        [SerializeField]
        private TMP_Text _nameText;

        [SerializeField]
        private TMP_Text _amountText;

        [Inject]
        private void Construct(EventsResponseVO.Event.RewardCollectionData data, RewardCollectionRepository rewardCollectionRepository)
        {
            _nameText.text = rewardCollectionRepository.GetAllRewardCollections().First(chest => chest.Id == data.rewardCollectionId).Name;
            _chestImage.sprite = _levelSprites[data.level - 1];
            _amountText.text = "x" + data.amount;
        }

        public class EventFactory : Factory<EventsResponseVO.Event.RewardCollectionData, ChestRewardView>
        {
        }
    }
}
