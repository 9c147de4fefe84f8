/*
 * Project-wide installer asset that sets up trophy and achievement services. Each of the two
 * features gets a completion signal with its trigger, a repository, and its condition or
 * controller types. NonLazy creates each singleton while the container is built rather than on
 * first injection.
 */
using Common.Content;
using Common.Repositories;
using Common.Signals;
using SeldeTra.Achievements;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace SeldeTra.TrophiesApp.Installers
{
	[CreateAssetMenu(fileName = "TrophyGlobalInstaller", menuName = "Installers/TrophyGlobalInstaller")]
	public class TrophyGlobalInstaller : ScriptableObjectInstaller
	{
		public override void InstallBindings()
		{
			// The signal and its trigger are bound together so code can fire the event through the
			// trigger and listen on the signal.
			Container.BindSignal<TrophyCompleteSignal>();
			Container.BindTrigger<TrophyCompleteSignal.Trigger>();

			Container.Bind<TrophyRepository>().AsSingle().NonLazy();
			Container.BindAllAsSingle<TrophyCondition>().NonLazy();
			Container.BindAllAsSingle<TrophyController>().NonLazy();
			
			Container.BindSignal<AchievementCompleteSignal>();
			Container.BindTrigger<AchievementCompleteSignal.Trigger>();
			
			Container.Bind<AchievementRepository>().AsSingle().NonLazy();
			Container.BindAllAsSingle<AchievementController>().NonLazy();
		}
	}
}
