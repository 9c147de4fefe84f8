/*
 * Launches an app through a single parameterless call.
 */
namespace CalvaVan.SeldeTra.LaunchpadApp
{
	public interface IAppLauncher
	{
		void Launch();
	}
}
