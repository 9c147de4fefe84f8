/*
 * Opens a character's details by executing LaunchAppCommand with the injected settings and
 * ContactAppLaunchArgs built from the character's Id. This also records the launch in history.
 */
using Common.Content;
using SeldeTra.Tutorial;

namespace SeldeTra.History
{
    public class ShowCharacterDetailsCommandHandler
    {
        private readonly LaunchAppCommand _launchAppCommand;

        private readonly SeldeTraettings _seldeTraettings;

        private readonly TutorialController _tutorialController;

        public ShowCharacterDetailsCommandHandler(LaunchAppCommand launchAppCommand, SeldeTraettings seldeTraettings, TutorialController tutorialController)
        {
            _launchAppCommand = launchAppCommand;
            _seldeTraettings = seldeTraettings;
            _tutorialController = tutorialController;
        }

        public void ShowContactDetails(Character character)
        {
            // Does nothing until the tutorial job is complete, so character details cannot be
            // opened during the tutorial.
            if (!_tutorialController.HasCompletedTutorialJob)
                return;
            _launchAppCommand.Execute(_seldeTraettings, new ContactAppLaunchArgs(character.Id));
        }
    }
}
