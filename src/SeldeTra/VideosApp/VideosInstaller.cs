/*
 * Registers three Zenject factories that instantiate prefabs and pass them arguments: episode list
 * items get an EpisodeVideo, vlog list items get a VlogVideo, and episode rewards get a uint plus
 * a reward combination. Calling Create on each factory produces a new prefab instance.
 */
using Common.Content;
using UnityEngine;
using Zenject;

namespace SeldeTra.VideosApp
{
    public class VideosInstaller : MonoInstaller
    {
        [SerializeField]
        private EpisodeListItemView _episodeListItem;

        [SerializeField]
        private VlogListItemView _vlogListItem;

        [SerializeField]
        private EpisodeReward _episodeReward;

        public override void InstallBindings()
        {
            Container.BindFactory<EpisodeVideo, EpisodeListItemView, EpisodeListItemView.Factory>()
                .FromPrefab(_episodeListItem);
            
            Container.BindFactory<VlogVideo, VlogListItemView, VlogListItemView.Factory>()
                .FromPrefab(_vlogListItem);
            
            Container.BindFactory<uint, GalnoRex.Content.VideoVO.RewardCombination, EpisodeReward, EpisodeReward.Factory>()
                .FromPrefab(_episodeReward);
        }
    }
}
