using Common.Content;
using SeldeTra.ShopApp;
using UnityEngine;
using Zenject;

namespace SeldeTra.ForHireApp
{
    public class ForHireAppInstaller : MonoInstaller
    {
        /// <summary>
        /// The job board and the prefabs of its scene, assigned in the inspector. The chest reward
        /// factory stays in the Main scene's installer, since other scenes use it too.
        /// </summary>
        [SerializeField] private ForHireMainView _mainView;

        [SerializeField] private PlayerJobItemView _playerJobItemPrefab;
        [SerializeField] private JobRewardPrefab _jobRewardPrefab;
        [SerializeField] private SwordSelectionItem _swordSelectionItemPrefab;

        public override void InstallBindings()
        {
            Container.BindInstance(_mainView);

            Container.BindFactory<PlayerJob, PlayerJobItemView, PlayerJobItemView.Factory>().FromPrefab(_playerJobItemPrefab);
            Container.BindFactory<JobRewardPrefab, JobRewardPrefab.Factory>().FromPrefab(_jobRewardPrefab);
            Container.BindFactory<Sword, SwordSelectionItem, SwordSelectionItem.Factory>().FromPrefab(_swordSelectionItemPrefab);
        }
    }
}
