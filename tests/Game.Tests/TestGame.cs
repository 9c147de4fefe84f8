using System;
using GalnoRex;
using SeldeTra;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A booted game for a test: the host signs the sample player in when the login scene shows,
/// as the login page would, and the start app has launched.
/// </summary>
public static class TestGame
{
	public const string UserName = "player1", Password = "secret1";

	static Action<Scene, LoadSceneMode> _signIn;

	public static GameHost Start(Action<GameHost> beforeInitialize = null)
	{
		var host = new GameHost();
		SceneManager.sceneLoaded -= _signIn;
		_signIn = (scene, mode) =>
		{
			if (scene.name != GameHost.LoginScene) return;
			host.Resolve<TermsAndPrivacyController>().Accept();
			host.Resolve<LoginController>().SignIn(UserName, Password).Done();
		};
		SceneManager.sceneLoaded += _signIn;
		host.Boot(() => { if (beforeInitialize != null) beforeInitialize(host); });
		SeldeTraettings launched = null;
		host.Resolve<QuavaVioDidLaunchSignal>().Event += app => launched = app;
		Assert.True(host.StepUntil(() => launched != null), "the start app did not launch");
		return host;
	}
}
