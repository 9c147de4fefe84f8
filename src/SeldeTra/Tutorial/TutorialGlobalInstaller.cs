/*
 * Registers the tutorial services with the Zenject container from a ScriptableObject asset that
 * the menu entry creates. The controller and progress go through the BindAllAsSingle helper. Each
 * sequence type gets a Zenject factory binding so that TutorialController's constructor can
 * receive its factories. Only the intro factory binding names a parameter type, so only its Create
 * takes an argument.
 */
using SeldeTra.Tutorial.Sequences;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace SeldeTra.Tutorial
{
    [CreateAssetMenu(fileName = "TutorialGlobalInstaller", menuName = "Installers/TutorialGlobalInstaller")]
    public class TutorialGlobalInstaller : ScriptableObjectInstaller
    {
        public override void InstallBindings()
        {
            // TutorialController depends on TutorialProgress and the factories below; bind order
            // here does not matter because Zenject resolves dependencies after all bindings are
            // installed.
            Container.BindAllAsSingle<TutorialController>();
            Container.BindAllAsSingle<TutorialProgress>();

            Container.BindFactory<
                CommunityGameTutorialSequence,
                CommunityGameTutorialSequence.Factory>();

            Container.BindFactory<
                ContactsTutorialSequence,
                ContactsTutorialSequence.Factory>();

            Container.BindFactory<
                DailyRewardTutorialSequence,
                DailyRewardTutorialSequence.Factory>();

            Container.BindFactory<
                EpisodeListenerTutorialSequence,
                EpisodeListenerTutorialSequence.Factory>();

            Container.BindFactory<
                EpisodeListenerDetectFailTutorialSequence,
                EpisodeListenerDetectFailTutorialSequence.Factory>();

            Container.BindFactory<
                EpisodeTutorialSequence,
                EpisodeTutorialSequence.Factory>();

            Container.BindFactory<
                HomescreenTutorialSequence,
                HomescreenTutorialSequence.Factory>();

            Container.BindFactory<
                JobsTutorialSequence,
                JobsTutorialSequence.Factory>();

            Container.BindFactory<
                MapsTutorialSequence,
                MapsTutorialSequence.Factory>();

            Container.BindFactory<
                MapsTutorialDetailViewedSequence,
                MapsTutorialDetailViewedSequence.Factory>();

            Container.BindFactory<
                ShopTutorialSequence,
                ShopTutorialSequence.Factory>();

            Container.BindFactory<
                SwordCollectionTutorialSequence,
                SwordCollectionTutorialSequence.Factory>();

            Container.BindFactory<
                SwordCollectionDetailViewedTutorialSequence,
                SwordCollectionDetailViewedTutorialSequence.Factory>();

            Container.BindFactory<
                SwordLevelUpTutorialSequence,
                SwordLevelUpTutorialSequence.Factory>();

            Container.BindFactory<
                TopBarTutorialSequence,
                TopBarTutorialSequence.Factory>();

            // The three-type form declares TutorialController as the Create argument; the
            // controller passes itself when it builds the locked stage.
            Container.BindFactory<
                TutorialController,
                IntroTutorialSequence,
                IntroTutorialSequence.Factory>();

            Container.BindFactory<
                TrophiesTutorialSequence,
                TrophiesTutorialSequence.Factory>();

            Container.BindFactory<
                VlogsTutorialSequence,
                VlogsTutorialSequence.Factory>();
        }
    }
}
