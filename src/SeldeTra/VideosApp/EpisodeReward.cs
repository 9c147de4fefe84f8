using Common.Download;
using Common.Repositories;
using GalnoRex.Content;
using SeldeTra.DailyRewardApp;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.VideosApp
{
    /// <summary>
    /// One reward combination of an episode: the swords to choose along the way and what that
    /// choice pays out.
    /// </summary>
    public class EpisodeReward : MonoBehaviour
    {
        [SerializeField]
        private RawImage[] _swordImages;

        [SerializeField]
        private RectTransform _rewardPanel;

        /// <summary>
        /// episodeId is the episode the combination belongs to.
        /// </summary>
        [Inject]
        private void Construct(uint episodeId, VideoVO.RewardCombination combination, SwordRepository swordRepository,
            ImageDownloadSpinner imageDownloader, DailyRewardRewardFactory rewardFactory)
        {
            for (var i = 0; i < _swordImages.Length; i++)
            {
                var hasSword = i < combination.swords.Count;
                _swordImages[i].gameObject.SetActive(hasSword);
                if (hasSword)
                {
                    imageDownloader.DownloadTo(swordRepository.GetSwordById(combination.swords[i]).ImageUrl, _swordImages[i]);
                }
            }

            _rewardPanel.DestroyAllChildren();
            foreach (var reward in combination.rewards)
            {
                rewardFactory.GetContentView(reward).transform.SetParent(_rewardPanel, false);
            }
        }

        public class Factory : Factory<uint, VideoVO.RewardCombination, EpisodeReward>
        {
        }
    }
}
