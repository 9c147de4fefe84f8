/*
 * Opens a map location by executing LaunchAppCommand with the injected settings and
 * MapAppLaunchArgs built from the location's Id. That records the launch in history. Unlike the
 * character handler, it launches whatever the tutorial progress.
 */
using Common.Content;
using Common.User;

namespace SeldeTra.History
{
    public class ShowMapLocationCommandHandler
    {
        private readonly LaunchAppCommand _launchAppCommand;

        private readonly SeldeTraettings _seldeTraettings;

        private readonly PlayerController _playerController;

        public ShowMapLocationCommandHandler(LaunchAppCommand launchAppCommand, SeldeTraettings seldeTraettings, PlayerController playerController)
        {
            _launchAppCommand = launchAppCommand;
            _seldeTraettings = seldeTraettings;
            _playerController = playerController;
        }

        public void ShowMapLocation(MapLocation mapLocation)
        {
            _launchAppCommand.Execute(_seldeTraettings, new MapAppLaunchArgs(mapLocation.Id));
        }
    }
}
