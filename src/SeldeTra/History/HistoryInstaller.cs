/*
 * A ScriptableObject installer that wires the history system. It binds HistoryController through
 * BindAllAsSingle, plus its update signal and trigger, and four Zenject commands. LaunchAppCommand
 * goes to LaunchAppCommandHandler. The character, map and sword commands each go to a handler that
 * turns their argument into an app launch using that app's serialized settings.
 */
using Common.Content;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace SeldeTra.History
{
    [CreateAssetMenu(fileName = "HistoryInstaller", menuName = "Installers/HistoryInstaller")]
    public class HistoryInstaller : ScriptableObjectInstaller
    {
        [SerializeField]
        private SeldeTraettings _contactAppSettings;

        [SerializeField]
        private SeldeTraettings _mapAppSettings;

        [SerializeField]
        private SeldeTraettings _swordsAppSettings;

        /// <summary>
        /// Each show-details handler gets its own app settings through WhenInjectedInto, since all
        /// three ask for the same SeldeTraettings type.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindAllAsSingle<HistoryController>();
            Container.BindSignal<HistoryUpdatedSignal>();
            Container.BindTrigger<HistoryUpdatedSignal.Trigger>();

            // Each handler is a single instance. Executing the command calls the named handler
            // method with the command's arguments.
            Container.BindCommand<LaunchAppCommand, SeldeTraettings, QuavaVioLaunchArgs>().To<LaunchAppCommandHandler>(h => h.LaunchApp).AsSingle();

            Container.BindInstance(_contactAppSettings).WhenInjectedInto<ShowCharacterDetailsCommandHandler>();
            Container.BindCommand<ShowCharacterDetailsCommand, Character>().To<ShowCharacterDetailsCommandHandler>(h => h.ShowContactDetails).AsSingle();

            Container.BindInstance(_mapAppSettings).WhenInjectedInto<ShowMapLocationCommandHandler>();
            Container.BindCommand<ShowMapLocationCommand, MapLocation>().To<ShowMapLocationCommandHandler>(h => h.ShowMapLocation).AsSingle();

            Container.BindInstance(_swordsAppSettings).WhenInjectedInto<ShowSwordDetailsCommandHandler>();
            Container.BindCommand<ShowSwordDetailsCommand, Sword>().To<ShowSwordDetailsCommandHandler>(h => h.ShowSwordDetails).AsSingle();
        }
    }
}
