/*
 * Tests of the game's two audio layers, run against the stubbed player loop. Each test registers
 * clips in Resources, builds or starts what it needs, advances time with Frames and Seconds, and
 * then asserts on what the managers and their AudioSources report. The clip lengths set here are
 * what the waits are measured against. The AudioManager tests cover playing, looping, fading,
 * queues and muting by the player preferences. The SoundManager test first resets that class's
 * private statics so that its start-up paths run as on a fresh launch.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AudioTests : GameTest
	{
		/// <summary>
		/// Names the clip after the text past the last '/', so "Sounds/SoundFx/Coin" gives "Coin",
		/// which is the name the tests then pass to the managers.
		/// </summary>
		static AudioClip Clip(string path, float length)
		{
			AudioClip clip = new AudioClip();
			clip.name = path.Substring(path.LastIndexOf('/') + 1);
			clip.length = length;
			Resources.Register(path, clip);
			return clip;
		}

		[Fact]
		public void AudioManagerPlaysLoopsFadesAndQueues()
		{
			Clip("Sounds/SoundFx/Coin", 1f);
			Clip("Sounds/SoundFx/Go", 2f);
			Clip("Sounds/SoundTrack/MainSoundTrack", 5f);
			Example.Scene.Build();
			Frames(1);
			AudioManager fx = Global.SoundFxAudioManager, music = Global.SoundTrackAudioManager;

			fx.PlayAudio("Coin");
			Assert.True(fx.IsPlaying("Coin"));
			// Coin was given a length of 1 s, so 1.1 s later a play without looping has ended.
			Seconds(1.1f);
			Assert.True(fx.IsStopped("Coin"));

			music.PlayAudio("MainSoundTrack", true);
			// Six seconds outlast the 5 s clip, so the soundtrack is still playing only because it
			// was started with looping on.
			Seconds(6f);
			Assert.True(music.IsPlaying("MainSoundTrack"));
			music.FadeVolume("MainSoundTrack", 0.5f, 0.2f);
			Frames(1);
			Assert.True(music.IsFading("MainSoundTrack"));
			// Two seconds are ten times the 0.2 s fade, so the volume has reached 0.5 and the fade
			// has finished without stopping the sound.
			Seconds(2f);
			Assert.Equal(0.5f, music.GetAudioItemByName("MainSoundTrack").Volume, 2);
			Assert.True(music.IsPlaying("MainSoundTrack") && !music.IsFading("MainSoundTrack"));
			// With the extra true, the same kind of fade ends in a stop, checked both on the
			// manager and on the AudioSource itself.
			music.FadeVolume("MainSoundTrack", 0f, 0.2f, true);
			Seconds(2f);
			Assert.True(music.IsStopped("MainSoundTrack"));
			Assert.False(music.GetAudioItemByName("MainSoundTrack").source.isPlaying);

			fx.PlayAudiosInQueue("Coin", "Go");
			// Coin (1 s) plays first and Go (2 s) follows, so at 2.5 s Go is the one playing.
			Seconds(2.5f);
			Assert.True(fx.IsPlaying("Go"));
			Seconds(1f);
			// This time volume 0.7 and looping are asked for; after 1.5 s Coin has ended and Go,
			// the last in the queue, is the one that loops at 0.7.
			fx.PlayAudiosInQueue("Coin", "Go", 0.7f, true);
			AudioSource go = fx.GetAudioItemByName("Go").source;
			Seconds(1.5f);
			Assert.True(fx.IsStopped("Coin"));
			Assert.True(go.isPlaying && go.loop);
			Assert.Equal(0.7f, go.volume, 3);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void AudioManagersMuteByThePreferences()
		{
			Clip("Sounds/SoundFx/Coin", 1f);
			// Only the sound-effect mute is set, before the scene is built, so the soundtrack's
			// source stays unmuted.
			BasePlayerPreference<JaltaNiaPreference>.Get().SoundFxMute = true;
			Example.Scene.Build();
			Frames(1);

			Global.SoundFxAudioManager.PlayAudio("Coin");
			Global.SoundFxAudioManager.PlayOneShotAudio("Coin");
			Global.SoundTrackAudioManager.PlayAudio("MainSoundTrack", true);
			Assert.True(Global.SoundFxAudioManager.GetAudioItemByName("Coin").source.mute);
			// A one-shot made while muted creates no object, so the name that one-shot would take
			// is not found.
			Assert.Null(GameObject.Find("Audio_Coin_1"));
			Assert.False(Global.SoundTrackAudioManager.GetAudioItemByName("MainSoundTrack").source.mute);

			BasePlayerPreference<JaltaNiaPreference>.Get().SoundFxMute = false;
			Global.SoundFxAudioManager.PlayOneShotAudio("Coin");
			// Once unmuted, a one-shot object exists, and it is gone again shortly after the 1 s
			// clip ends.
			Assert.NotNull(GameObject.Find("Audio_Coin_1"));
			Seconds(1.1f);
			Assert.Null(GameObject.Find("Audio_Coin_1"));
		}

		/// <summary>SoundManager's statics as on a fresh start of the application.</summary>
		static void FreshSoundManager()
		{
			// Reflection is needed because these are private statics: inited goes back to false,
			// and _instance and _mainSound go back to null.
			foreach (string field in new[] { "inited", "_instance", "_mainSound" })
				typeof(SoundManager).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, field == "inited" ? (object)false : null);
		}

		[Fact]
		public void SoundManagerKeepsItsLibraryPlaysTheMainSoundAndMutesAll()
		{
			FreshSoundManager();
			AudioClip tap = Clip("Sounds/Tap", 1f);
			Clip("Sounds/Music", 10f);
			// Settings may unmute before any sound; a scene load then takes the manager's object.
			SoundManager.Mute(false);
			SoundManager.Init();
			Application.RegisterLevel("Menu", delegate { });
			Application.LoadLevel("Menu");
			GameObject button = new GameObject("Button");

			SoundManager.PlaySound(button, "Tap", 0.5f, false);
			Assert.Same(tap, button.audio.oneShots[0]);
			// A different clip registered under the same path is still not returned, because the
			// manager keeps the clip it loaded first.
			Resources.Register("Sounds/Tap", new AudioClip());
			Assert.Same(tap, SoundManager.GetClip("Tap"));
			SoundManager.PlayMainSound("Music", 1f, true, 1f);
			Assert.True(SoundManager.isPlaySoundOnMain());

			SoundManager.Mute(true);
			GameObject other = new GameObject("Other");
			SoundManager.PlaySound(other, "Tap", 1f, false);
			// The main sound plays on the SoundManager component's own AudioSource, and muting
			// must reach it as well as the buttons' sources.
			AudioSource main = ((SoundManager)Object.FindObjectOfType(typeof(SoundManager))).audio;
			Assert.True(button.audio.mute && other.audio.mute && main.mute);
			SoundManager.Mute(false);
			Assert.False(button.audio.mute || other.audio.mute || main.mute);
			SoundManager.StopMainSound();
			Assert.False(SoundManager.isPlaySoundOnMain());

			// The main sound may be the first call.
			FreshSoundManager();
			SoundManager.PlayMainSound("Music", 1f, true, 1f);
			Assert.True(SoundManager.isPlaySoundOnMain());
		}
	}
}
