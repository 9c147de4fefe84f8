/*
 * Opens a sword's details by executing LaunchAppCommand with the injected settings and
 * SwordAppLaunchArgs from the sword's Id. It has no tutorial check, and the launch is recorded in
 * history.
 */
using Common.Content;

namespace SeldeTra.History
{
    public class ShowSwordDetailsCommandHandler
    {
        private readonly LaunchAppCommand _launchAppCommand;

        private readonly SeldeTraettings _seldeTraettings;

        public ShowSwordDetailsCommandHandler(LaunchAppCommand launchAppCommand, SeldeTraettings seldeTraettings)
        {
            _launchAppCommand = launchAppCommand;
            _seldeTraettings = seldeTraettings;
        }

        public void ShowSwordDetails(Sword sword)
        {
            _launchAppCommand.Execute(_seldeTraettings, new SwordAppLaunchArgs(sword.Id));
        }
    }
}
