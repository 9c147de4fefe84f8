/*
 * Checks the sound manager resolved from a test host. It covers music players cross-fading between
 * two alternating music sources and the sfx and voice sources. It also covers how voice, content
 * and video lower the music, the mute flags a new manager starts with, and the scene components
 * and SoundGroup assets that feed clips to the sfx source. Make builds a component, sets its
 * fields by name, injects it from the host container and then activates it. host.Step advances
 * frames so fades and clips progress.
 */
using CalvaVan.UI;
using UnityEngine;
using Xunit;

public class SoundTests
{
	/// <summary>
	/// 44100 samples at 44100 Hz on one channel make each clip one second long; stream defaults to
	/// true.
	/// </summary>
	static AudioClip Clip(string name, bool stream = true) => AudioClip.Create(name, 44100, 1, 44100, stream);

	static T Make<T>(GameHost host, params (string field, object value)[] fields) where T : Component
	{
		var c = SceneBuilder.Build<T>();
		foreach (var (field, value) in fields) SceneBuilder.Set(c, field, value);
		host.Container.InjectGameObject(c.gameObject);
		c.gameObject.SetActive(true);
		return c;
	}

	static AudioSource Source(SoundManager sound, string field) => (AudioSource)SceneBuilder.Get(sound, field);
	/// <summary>
	/// Offset 0 gives the active music source, and offset 1 the other of the two, since % 2 wraps
	/// the index.
	/// </summary>
	internal static AudioSource Music(SoundManager sound, int offset = 0) =>
		((AudioSource[])SceneBuilder.Get(sound, "_musicSources"))[((int)SceneBuilder.Get(sound, "_activeMusicIndex") + offset) % 2];

	static SoundGroup Group(PlayStyle style, params AudioClip[] clips) =>
		SceneBuilder.Asset<SoundGroup>("group", ("_clips", clips), ("_playStyle", style));

	[Fact]
	public void MusicPlayers_CrossFadeBetweenTwoSources_AndKeepTheSameClipPlaying()
	{
		using (var host = TestGame.Start())
		{
			var sound = host.Resolve<SoundManager>();
			var theme = Clip("theme");
			Make<MusicPlayer>(host, ("_music", theme));
			host.Step(130);
			var playing = Music(sound);
			Assert.Same(theme, playing.clip);
			Assert.True(playing.isPlaying);
			Assert.Equal(1f, playing.volume);

			// A second player asking for the clip that is already playing keeps the same active
			// source.
			Make<MusicPlayer>(host, ("_music", theme));
			Assert.Same(playing, Music(sound));

			var battle = Clip("battle");
			Make<MusicPlayer>(host, ("_music", battle));
			host.Step(60);
			Assert.Same(battle, Music(sound).clip);
			// Sixty frames into the switch, the new and old sources are both mid-fade.
			Assert.InRange(Music(sound).volume, 0.3f, 0.7f);
			Assert.InRange(playing.volume, 0.3f, 0.7f);
			host.Step(70);
			Assert.Equal(1f, Music(sound).volume);
			Assert.Equal(0f, playing.volume);
		}
	}

	[Fact]
	public void SfxVoiceAndDucking_FollowTheirRules()
	{
		using (var host = TestGame.Start())
		{
			var sound = host.Resolve<SoundManager>();
			SceneBuilder.Set(sound, "_videoMuffleVolume", 0.1f);
			SceneBuilder.Set(sound, "_contentMuffleVolume", 0.5f);
			sound.PlayMusic(Clip("theme"));
			var sfx = Source(sound, "_sfxSource");
			AudioClip streamed = Clip("door"), preloaded = Clip("click", false);
			// After the streamed clip, the preloaded one is played too, yet the sfx source still
			// holds the streamed clip.
			sound.PlaySfx(streamed);
			sound.PlaySfx(preloaded);
			Assert.Same(streamed, sfx.clip);
			Assert.True(sfx.isPlaying);

			sound.PlayVoice(Clip("hello"));
			host.Step();
			Assert.True(sound.VoiceIsPlaying);
			// A playing voice lowers the music to 0.2.
			Assert.Equal(0.2f, Music(sound).volume);
			sound.ContentIsPlaying = true;
			sound.VideoIsPlaying = true;
			host.Step();
			// With content and video both playing, the video volume of 0.1 wins over the content
			// volume of 0.5.
			Assert.Equal(0.1f, Music(sound).volume);
			sound.VideoIsPlaying = false;
			host.Step();
			Assert.Equal(0.5f, Music(sound).volume);
			sound.ContentIsPlaying = false;
			host.Step(70); // the 1 s voice plus 0.1 s
			Assert.False(sound.VoiceIsPlaying);
			Assert.Equal(1f, Music(sound).volume);
		}
	}

	[Fact]
	public void MuteFlags_AreKeptForTheNextStart()
	{
		using (var host = TestGame.Start())
		{
			var sound = host.Resolve<SoundManager>();
			sound.MuteMusic(true);
			sound.MuteVoice(true);
			// A second manager made after muting starts with music and voice muted and sfx not.
			var next = Make<SoundManager>(host);
			host.Step();
			Assert.True(next.MutedMusic && next.MutedVoice && !next.MutedSfx);
			Assert.True(Music(next).mute && Music(next, 1).mute && Source(next, "_voiceSource").mute);
			Assert.False(Source(next, "_sfxSource").mute);
		}
	}

	[Fact]
	public void SceneSounds_ButtonsPlayOnlyWhenInteractable_AndGroupsGiveTheirClipsInOrderOrAtRandom()
	{
		using (var host = TestGame.Start())
		{
			var sfx = Source(host.Resolve<SoundManager>(), "_sfxSource");
			AudioClip a = Clip("a"), b = Clip("b"), c = Clip("c");
			var linear = Group(PlayStyle.Linear, a, b, c);
			var button = Make<UnityEngine.UI.Button>(host);
			var groupButton = button.gameObject.AddComponent<SoundGroupButton>();
			SceneBuilder.Set(groupButton, "_soundGroup", linear);
			var single = button.gameObject.AddComponent<SoundButton>();
			SceneBuilder.Set(single, "_audioClip", c);
			host.Container.InjectGameObject(button.gameObject);
			host.Step();

			button.interactable = false;
			// While the button is not interactable, neither click plays anything, so the sfx clip
			// stays null.
			groupButton.OnPointerClick(null);
			single.OnPointerClick(null);
			Assert.Null(sfx.clip);
			button.interactable = true;
			groupButton.OnPointerClick(null);
			// The linear group starts at a; the single button then plays its own clip c.
			Assert.Same(a, sfx.clip);
			single.OnPointerClick(null);
			Assert.Same(c, sfx.clip);

			var animationEvent = Make<SoundAnimationEvent>(host);
			animationEvent.PlaySoundGroup(linear);
			// The animation event shares the group's position, so it plays b after the button's a.
			Assert.Same(b, sfx.clip);
			// An empty group plays nothing and leaves the previous clip in place.
			animationEvent.PlaySoundGroup(Group(PlayStyle.Linear));
			Assert.Same(b, sfx.clip);
			var line = Clip("line");
			Make<SoundAction>(host, ("_startClip", line));
			host.Step();
			Assert.Same(line, Source(host.Resolve<SoundManager>(), "_voiceSource").clip);

			// The next three calls return c, a and b, so the linear order wraps back to the start.
			Assert.Equal(new[] { c, a, b }, new[] { linear.GetClip(), linear.GetClip(), linear.GetClip() });
			var random = Group(PlayStyle.Random, a, b, c);
			// A random group only ever returns one of its own clips.
			for (int i = 0; i < 10; i++) Assert.Contains(random.GetClip(), new[] { a, b, c });
		}
	}
}
