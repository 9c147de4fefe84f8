/*
 * A Zenject command carrying app settings and launch arguments, bound to
 * LaunchAppCommandHandler.LaunchApp.
 */
using Zenject;

namespace SeldeTra.History
{
    public class LaunchAppCommand : Command<SeldeTraettings, QuavaVioLaunchArgs>
    {
    }
}
