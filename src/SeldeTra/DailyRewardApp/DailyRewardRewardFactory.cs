/*
 * Returns a view for one reward. A reward collection becomes a chest view from the injected
 * factory at level 1. Any other content type clones the first prefab registered for that type and
 * writes the amount into it, and for a sword it also downloads the sword's image. The returned
 * object has no parent, so the caller places it.
 */
using System;
using System.Linq;
using Common.Download;
using Common.Repositories;
using GalnoRex;
using GalnoRex.Content;
using SeldeTra.RewardsApp.RewardViews;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.DailyRewardApp
{
    /// <summary>
    /// Builds the view of one reward: a chest view for a reward collection, otherwise the prefab of
    /// the reward's content type showing the amount (and the sword's image for a sword).
    /// </summary>
    public class DailyRewardRewardFactory : MonoBehaviour
    {
        [Serializable]
        private class RewardPrefab
        {
            public ContentType ContentType;
            public GameObject Prefab;
        }

        [SerializeField]
        private RewardPrefab[] _rewardPrefabs;

        [Inject]
        private ChestRewardView.EventFactory _chestFactory;

        [Inject]
        private SwordRepository _swordRepository;

        [Inject]
        private ImageDownloadSpinner _imageDownloader;

        public GameObject GetContentView(RewardVO reward)
        {
            if (reward.content_type == ContentType.reward_collection)
            {
                // With level fixed at 1, ChestRewardView shows the first of its level sprites.
                return _chestFactory.Create(new EventsResponseVO.Event.RewardCollectionData
                {
                    rewardCollectionId = reward.content_item_id,
                    level = 1,
                    amount = reward.amount
                }).gameObject;
            }

            // First throws when no prefab is registered for the content type.
            var view = Instantiate(_rewardPrefabs.First(prefab => prefab.ContentType == reward.content_type).Prefab);
            // An amount of 5 shows as "x5" in the first TMP_Text found under the view.
            view.GetComponentInChildren<TMP_Text>().text = "x" + reward.amount;

            if (reward.content_type == ContentType.sword)
            {
                // The image goes into the first RawImage found under the view.
                _imageDownloader.DownloadTo(_swordRepository.GetSwordById(reward.content_item_id).ImageUrl, view.GetComponentInChildren<RawImage>());
            }

            return view;
        }
    }
}
