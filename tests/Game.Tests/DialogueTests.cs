/*
 * Tests character dialogues and queued notifications. BuildOverlayScene subscribes to sceneLoaded
 * and builds and installs the CharacterMessage scene each time it loads. It counts the loads and
 * hands the view to the caller. Start disposes the tutorial controller before boot. Tap holds the
 * mouse button for one host step. The tests sleep 350 ms before a tap, because a tap within 0.3 s
 * of a line being shown is ignored.
 */
using System.Threading;
using System.Collections.Generic;
using Common.Content;
using SeldeTra.Tutorial;
using GalnoRex.Content;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DialogueTests
{
	static Dialogue Line(uint character, string text, string tag = null) =>
		new Dialogue(new DialogueVO { characterId = character, text = text, tag = tag });

	/// <summary>Builds the CharacterMessage scene's objects when it loads, as the scene would; counts the loads.</summary>
	static int[] BuildOverlayScene(GameHost host, System.Action<CharacterMessageMainView> built)
	{
		// A one-element array, so that the handler can increment a count the caller reads after
		// the scene has loaded.
		var loads = new int[1];
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name != GameHost.CharacterMessageScene) return;
			loads[0]++;
			var view = SceneBuilder.Build<CharacterMessageMainView>(null, 2);
			var installer = view.gameObject.AddComponent<CharacterMessageOverlayInstaller>();
			SceneBuilder.Set(installer, "_mainView", view);
			SceneBuilder.Set(installer, "_messageDisplay", SceneBuilder.Get(view, "_messageDisplay"));
			host.InstallScene(installer, view.gameObject);
			view.gameObject.SetActive(true);
			built(view);
		};
		return loads;
	}

	/// <summary>A started game whose tutorial stays off, so only the test's dialogues show.</summary>
	static GameHost Start() => TestGame.Start(h => h.Resolve<TutorialController>().Dispose());

	/// <summary>
	/// The button is down for exactly one step and is released afterwards, so each call is a single
	/// press.
	/// </summary>
	static void Tap(GameHost host)
	{
		Input.SetMouseButton(0, true);
		host.Step();
		Input.SetMouseButton(0, false);
	}

	[Fact]
	public void ShowDialogues_ShowsEachLineWithItsCharacterAndVoice_DuckingTheMusic_ThenHidesAndUnloads()
	{
		using (var host = Start())
		{
			MessageDisplay display = null;
			var loads = BuildOverlayScene(host, v => display = (MessageDisplay)SceneBuilder.Get(v, "_messageDisplay"));
			bool done = false;
			host.Resolve<CharacterMessageController>()
				.ShowDialogues(new[] { Line(1, "Swords up!", "vambre_hello"), Line(2, "Hi there.") })
				.Then(() => done = true);
			// Lambdas, because display is set only once the scene loads; each call reads the
			// fields anew.
			var image = () => (RawImage)SceneBuilder.Get(display, "_characterImage");
			var text = () => ((TMP_Text)SceneBuilder.Get(display, "_textfield")).text;

			Assert.True(host.StepUntil(() => display != null && image().texture != null));
			Assert.Equal("Swords up!", text());
			Assert.True(image().enabled);
			var sound = host.Resolve<SoundManager>();
			var voice = (AudioSource)SceneBuilder.Get(sound, "_voiceSource");
			Assert.Equal("Sounds/vambre_hello", voice.clip.name);
			Assert.True(voice.isPlaying);
			// While the voice plays, the music is at 0.2 volume. Later it is checked back at 1
			// after the voice ends.
			Assert.Equal(0.2f, SoundTests.Music(sound).volume);

			Tap(host); // within 0.3 s of showing: ignored
			Assert.Equal("Swords up!", text());
			Thread.Sleep(350);
			Tap(host);
			Assert.Equal("Hi there.", text());

			Thread.Sleep(350);
			Tap(host);
			Assert.True(host.StepUntil(() => done));
			// Both lines are shown in one scene load. After the last tap, the scene is unloaded.
			Assert.Equal(1, loads[0]);
			Assert.False(SceneManager.GetSceneByName(GameHost.CharacterMessageScene).isLoaded);
			host.Step(70); // the 1 s voice plus 0.1 s
			Assert.Equal(1f, SoundTests.Music(sound).volume);
		}
	}

	[Fact]
	public void ShowDialogues_RefusesADuplicate_AndResolvesAnEmptyListAtOnce()
	{
		using (var host = Start())
		{
			var controller = host.Resolve<CharacterMessageController>();
			bool emptyDone = false;
			// An empty list resolves synchronously, before any step.
			controller.ShowDialogues(new Dialogue[0]).Then(() => emptyDone = true);
			Assert.True(emptyDone);

			MessageDisplay display = null;
			BuildOverlayScene(host, v => display = (MessageDisplay)SceneBuilder.Get(v, "_messageDisplay"));
			// The second identical line is refused with a logged error. So a single tap after the
			// first line closes the scene.
			controller.ShowDialogues(new[] { Line(1, "Once."), Line(1, "Once.") });
			Assert.Contains(Debug.History, l => l.Contains("Dialogue already exists"));
			Assert.True(host.StepUntil(() => display != null));
			Thread.Sleep(350);
			Tap(host);
			host.Step(3);
			Assert.False(SceneManager.GetSceneByName(GameHost.CharacterMessageScene).isLoaded);
		}
	}

	[Fact]
	public void QueueMessage_ShowsInOrder_SkippingInvalidated()
	{
		using (var host = Start())
		{
			var notifications = host.Resolve<NotificationController>();
			var text = (TMP_Text)SceneBuilder.Get(notifications, "_messageText");
			var panel = ((RectTransform)SceneBuilder.Get(notifications, "_messageTransform")).gameObject;

			// The first message shows as soon as it is queued.
			notifications.QueueMessage("First", 1f);
			Assert.Equal("First", text.text);

			notifications.QueueMessage("Second", 1f);
			notifications.QueueMessage("Third", 1f).Invalidate();
			notifications.QueueMessage("Fourth", 1f);
			var shown = new List<string> { text.text };
			// Records each text change until the panel goes inactive, for at most 1200 steps. The
			// invalidated Third never appears.
			Assert.True(host.StepUntil(() =>
			{
				if (shown[shown.Count - 1] != text.text) shown.Add(text.text);
				return !panel.activeSelf;
			}, 1200));
			Assert.Equal(new[] { "First", "Second", "Fourth" }, shown);
		}
	}
}
