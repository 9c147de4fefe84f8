/*
 * Checks boot through GameHost. A normal start fires the initialize and start signals, fills the
 * sword repository, and makes LaunchApp the current app and active scene, with the overlay scene
 * loaded and the login scene not. An app version below the server's ends in the update-required
 * scene, with no app launched.
 */
using Common.Repositories;
using Common.Signals;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
	[Fact]
	public void Boot_SyncsContent_SignsIn_AndLaunchesTheStartApp()
	{
		bool initialized = false, started = false;
		// The handlers are attached in the start callback, so they are already subscribed when
		// boot fires the signals; both flags are asserted true straight after Start.
		using (var host = TestGame.Start(h =>
		{
			h.Resolve<AppDidInitializeSignal>().Event += () => initialized = true;
			h.Resolve<AppDidStartSignal>().Event += () => started = true;
		}))
		{
			Assert.True(initialized);
			Assert.True(started);
			Assert.NotEmpty(host.Resolve<SwordRepository>().GetAllSwords());
			Assert.Equal(host.Apps["LaunchApp"], host.Resolve<AppController>().CurrentApp);
			Assert.Equal("LaunchApp", SceneManager.GetActiveScene().name);
			Assert.True(SceneManager.GetSceneByName(GameHost.OverlayScene).isLoaded);
			Assert.False(SceneManager.GetSceneByName(GameHost.LoginScene).isLoaded);
		}
	}

	[Fact]
	public void Boot_WithAnOlderVersionThanTheServers_LoadsTheUpdateSceneAndStops()
	{
		// The host runs version 1 and the server is then set to 2, which makes the client older
		// than the server.
		using (var host = new GameHost(appVersion: 1))
		{
			host.Server.AppVersion = 2;
			bool initialized = false;
			host.Boot(() => host.Resolve<AppDidInitializeSignal>().Event += () => initialized = true);
			Assert.True(host.StepUntil(() => SceneManager.GetActiveScene().name == GameHost.UpdateRequiredScene));
			// Steps 30 more frames after the update scene is active, to show that boot goes no
			// further: no initialize signal, no current app, no login scene.
			host.Step(30);
			Assert.False(initialized);
			Assert.Null(host.Resolve<AppController>().CurrentApp);
			Assert.False(SceneManager.GetSceneByName(GameHost.LoginScene).isLoaded);
		}
	}
}
