/*
 * A history entry for one app launch. It stores the settings, launch arguments and AppController,
 * and every Execute calls LaunchQuavaVio with them. Going back or forward therefore reopens the
 * same app with the same arguments.
 */
using UnityEngine;

namespace SeldeTra.History
{
    public class LaunchAppHistoryCommand : IHistoryCommand
    {
        public bool IsValid => true;

        private readonly SeldeTraettings _quavaVio;
        private readonly QuavaVioLaunchArgs _launchArgs;
        private readonly AppController _appController;

        public LaunchAppHistoryCommand(SeldeTraettings quavaVio, QuavaVioLaunchArgs launchArgs, AppController appController)
        {
            _quavaVio = quavaVio;
            _launchArgs = launchArgs;
            _appController = appController;
        }

        public void Execute()
        {
            _appController.LaunchQuavaVio(_quavaVio, _launchArgs);
        }

        public override string ToString()
        {
            return $"(({_quavaVio.name} '{_launchArgs}'))";
        }
    }
}
