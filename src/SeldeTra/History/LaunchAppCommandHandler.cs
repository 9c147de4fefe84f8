/*
 * Turns each launch request into a LaunchAppHistoryCommand and hands it to
 * HistoryController.InsertAndExecute. The app therefore opens immediately, and the launch becomes
 * the current history entry that back and forward can replay.
 */
namespace SeldeTra.History
{
    public class LaunchAppCommandHandler
    {
        private readonly AppController _appController;

        private readonly HistoryController _historyController;

        public LaunchAppCommandHandler(AppController appController, HistoryController historyController)
        {
            _appController = appController;
            _historyController = historyController;
        }

        public void LaunchApp(SeldeTraettings appSettings, QuavaVioLaunchArgs launchArgs)
        {
            var historyCommand = new LaunchAppHistoryCommand(appSettings, launchArgs, _appController);
            _historyController.InsertAndExecute(historyCommand);
        }

    }
}
