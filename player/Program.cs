using System;
using System.Linq;
using Common.Repositories;
using Common.Signals;
using GalnoRex;
using GalnoRex.Signals;
using SeldeTra;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: boots the game on the stand-ins and steps frames until the start app has launched.
/// Where the boot waits for the user, it does what a user does on the terms and login pages.
/// </summary>
public static class Program
{
	const string UserName = "player1", Password = "secret1";

	public static int Main()
	{
		using (var host = new GameHost())
		{
			bool loggedIn = false, started = false;
			SeldeTraettings launched = null;
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name != GameHost.LoginScene) return;
				var terms = host.Resolve<TermsAndPrivacyController>();
				if (!terms.HasAccepted)
				{
					Console.WriteLine("terms page: accepted");
					terms.Accept();
				}
				Console.WriteLine("login page: user name \"{0}\", password \"{1}\"", UserName, Password);
				host.Resolve<LoginController>().SignIn(UserName, Password).Catch(Debug.LogException).Done();
			};

			host.Boot();
			host.Resolve<LoggedInSignal>().Event += () => loggedIn = true;
			host.Resolve<QuavaVioDidLaunchSignal>().Event += app => launched = app;
			host.Resolve<AppDidStartSignal>().Event += () => started = true;
			host.StepUntil(() => started && launched != null, 1200);

			Console.WriteLine();
			Console.WriteLine("content synced: {0} swords, {1} characters, {2} jobs", host.Resolve<SwordRepository>().GetAllSwords().Count(),
				host.Resolve<CharacterRepository>().GetAllCharacters().Count(), host.Resolve<PlayerJobRepository>().GetAllPlayerJobs().Count());
			Console.WriteLine("logged in: {0}", loggedIn);
			Console.WriteLine("start app launched: {0}", launched != null ? launched.name : "none");
			Console.WriteLine("app started: {0}", started);
			return started && launched != null ? 0 : 1;
		}
	}
}
