/*
 * Drives video ads and the debug console through a started GameHost. Show starts an ad through
 * AdController, then asserts that SoundManager reports a playing video before any step is taken.
 * It then steps the host until the ad's promise resolves, and asserts that the video has stopped.
 * FreeWheelController.Callbacks sets the callback sequence the next ad goes through, and
 * Debug.History collects the log lines that the tests search.
 */
using System.Linq;
using Common.EventLog;
using Common.Signals;
using Prime31;
using UnityEngine;
using Xunit;

public class AdTests
{
	/// <summary>
	/// Returns the value the ad's promise resolved with. It checks VideoIsPlaying at two points: at
	/// once, before any step, and again after resolution. So every caller also checks that the
	/// video flag is set while the ad is pending and cleared once it has resolved.
	/// </summary>
	static bool? Show(GameHost host, bool promoAd = false)
	{
		bool? shown = null;
		host.Resolve<AdController>().ShowVideoAd(promoAd).Done(b => shown = b);
		Assert.True(host.Resolve<SoundManager>().VideoIsPlaying);
		host.StepUntil(() => shown != null);
		Assert.False(host.Resolve<SoundManager>().VideoIsPlaying);
		return shown;
	}

	[Fact]
	public void VideoAd_ResolvesTrueWhenTheAdEnds_WithTheMusicDuckedMeanwhile()
	{
		using (var host = TestGame.Start())
			Assert.True(Show(host));
	}

	[Fact]
	public void VideoAd_ResolvesFalseOnAFailedRequestAnErrorOrAnUnknownCallback_AndFreeWheelInitsOnce()
	{
		// The history length is taken before the game starts, so that Skip(from) searches only the
		// lines this game logged for the single init line.
		int from = Debug.History.Count;
		using (var host = TestGame.Start())
		{
			host.Resolve<AppDidInitializeSignal.Trigger>().Fire();
			Assert.Single(Debug.History.Skip(from), l => l.Contains("Init freewheel"));
			var freeWheel = host.Main.GetComponent<FreeWheelController>();
			// Each pass ends the ad with a different callback. promoAd is true only for the ERROR
			// pass, so both ad kinds are shown to resolve false. Step(3) runs a few frames before
			// the next pass.
			foreach (var end in new[] { "REQUEST_FAILED", "ERROR", "BOGUS" })
			{
				freeWheel.Callbacks = new[] { "REQUEST_STARTED", end, "SHOW_ENDED" };
				Assert.False(Show(host, promoAd: end == "ERROR"));
				host.Step(3);
			}
			Assert.Contains("Error: Unknown FreeWheel callback: BOGUS", Debug.History);
		}
	}

	[Fact]
	public void DebugConsole_HoldsTheCheatCommands_AndTheShareCommandSharesItsText()
	{
		using (var host = TestGame.Start())
		{
			var console = host.Resolve<DebugConsole>();
			Assert.Equal(new[] { "✓", "★" }, console.Commands);
			Debug.Log("a line to share");
			console.RunCommand("★");
			Assert.Contains("a line to share", EtceteraAndroid.LastSharedText);
			// Assert.StartsWith takes the expected start first, so this checks that the console
			// text begins with the shared text.
			Assert.StartsWith(EtceteraAndroid.LastSharedText, console.Text);
		}
	}
}
