/*
 * Exercises the screen stack, the audio pool and its switches, localization tables and FitScreen
 * scaling on the host's scene. Screen changes are timed: a newly opened screen blocks clicks for a
 * short window, and ChangeTo swaps screens after a delay. Each check therefore waits a set number
 * of simulated seconds. The scaling test sets Screen sizes itself before any FitScreen exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Screens, audio, localization and screen fit, on the host's scene.</summary>
public class ScreenTests : SceneTest
{
	[Fact]
	public void ScreensOpenCloseAndChange()
	{
		StartGame();
		var sm = SceneManager.instance;
		var rate = Host.Rate;
		sm.OpenScene(SceneManager.SceneName.Rate);
		Assert.Equal(SceneManager.SceneName.Rate, SceneManager.CurrentScene);
		Assert.Equal(SceneManager.SceneName.Title, SceneManager.LastScene);
		// An opened screen moves to z -2 and ignores raycasts while ForbidClick is up. Both clear
		// within 0.3 s.
		Assert.Equal(-2, rate.transform.position.z);
		Assert.True(Active("ForbidClick"));
		Assert.False(rate.IsRaycastLocationValid(Vector2.zero, null));
		Host.Wait(0.3f);
		Assert.True(rate.IsRaycastLocationValid(Vector2.zero, null));
		Assert.False(Active("ForbidClick"));

		// Closing the only overlay leaves LastScene at none.
		sm.CloseScene(SceneManager.SceneName.Rate);
		Assert.False(rate.gameObject.activeSelf);
		Assert.Equal(SceneManager.SceneName.none, SceneManager.LastScene);

		// ChangeTo blocks clicks at once but keeps Title current for at least 0.4 s. After the
		// full transition, Finish replaces Title in the list and the block is gone.
		sm.ChangeTo(SceneManager.SceneName.Finish);
		Host.Wait(0.4f);
		Assert.True(Active("ForbidClick"));
		Assert.Equal(SceneManager.SceneName.Title, SceneManager.CurrentScene);
		Host.Wait(1.5f);
		Assert.Equal(SceneManager.SceneName.Title, SceneManager.LastChangeScene);
		Assert.Equal(new[] { SceneManager.SceneName.Finish }, SceneManager.SceneList);
		Assert.False(Active("Title") || Active("ForbidClick"));
		sm.CloseAll();
		Assert.Empty(SceneManager.SceneList);
		Assert.False(Active("Finish"));
	}

	[Fact]
	public void AudioPoolsAndSwitches()
	{
		StartGame();
		// Two sounds add two sources to the one already playing.
		AudioManager.PlaySound(1);
		AudioManager.PlaySound(2);
		AudioSource[] Sources() { return AudioManager.Instance.GetComponentsInChildren<AudioSource>(); }
		Assert.Equal(3, Sources().Length);
		// After 1.2 s sound 1 has finished while another source still plays. Sound 3 then reuses a
		// free source rather than adding a fourth.
		Host.Wait(1.2f);
		Assert.True(AudioManager.IsPlaying);
		Assert.False(AudioManager.IsPlayingClip(1));
		AudioManager.PlaySound(3);
		Assert.Equal(3, Sources().Length);
		// After Stop(0) and 1.2 s more, nothing plays.
		AudioManager.Stop(0);
		Host.Wait(1.2f);
		Assert.False(AudioManager.IsPlaying);

		// Turning music off saves 0 and mutes the looping music at volume 0 rather than stopping
		// it.
		AudioManager.PlayMusic(4);
		AudioManager.MusicSwitch = false;
		Assert.Equal(0, PlayerPrefs.GetInt("MusicSwitch"));
		Assert.Contains(Sources(), s => s.loop && s.volume == 0 && s.clip == AudioManager.Instance.AudioCp[4]);
		// With sound off, a new sound still plays, muted.
		AudioManager.SoundSwitch = false;
		AudioManager.PlaySound(5);
		Assert.Contains(Sources(), s => s.isPlaying && s.volume == 0 && s.clip == AudioManager.Instance.AudioCp[5]);
		// The master switch mutes the listener itself.
		AudioManager.Switch = false;
		Assert.Equal(0, AudioListener.volume);
		Assert.False(AudioManager.Switch);

		// After the reload, with static state kept, a sound still plays on the new AudioManager.
		Reload();
		AudioManager.PlaySound(1);
		Assert.True(AudioManager.IsPlayingClip(1));
	}

	[Fact]
	public void LanguageFollowsTheTypeAndTheTable()
	{
		StartGame();
		var sizeUp = Host.Game.SizeUp.GetComponent<Text>();
		// Setting Type re-translates the active text at once.
		LanguageManager.Type = LanguageManager.LanguageType.英语;
		Host.Game.gameObject.SetActive(true);
		sizeUp.gameObject.SetActive(true);
		Assert.Equal("Size Up", sizeUp.text);
		LanguageManager.Type = LanguageManager.LanguageType.中文;
		Assert.Equal("体型增大", sizeUp.text);
		// With Localization off and no table loaded, Init and a re-enable keep the current text
		// and throw nothing.
		DataManager.mGameSettings.Localization = false;
		LanguageManager.Array = null;
		LanguageManager.Init();
		sizeUp.gameObject.SetActive(false);
		sizeUp.gameObject.SetActive(true);
		Assert.Equal("体型增大", sizeUp.text);
		Assert.False(Logged("Exception"));
		DataManager.mGameSettings.Localization = true;
		var label = new GameObject("label").AddComponent<Text>();
		label.text = "开始游戏";
		label.transform.SetParent(Host.MainCanvas);
		var number = new GameObject("number").AddComponent<Text>();
		number.text = "12";
		number.transform.SetParent(Host.MainCanvas);
		var lm = Host.MainCanvas.GetComponent<LanguageManager>();
		// CheckLanguageCtrl attaches a control only to texts found in the table, so the number
		// gets none.
		lm.CheckLanguageCtrl();
		Assert.Null(number.GetComponent<LanguageCtrl>());
		LanguageManager.Type = LanguageManager.LanguageType.英语;
		Assert.Equal("Start", label.text);
		LanguageManager.Type = LanguageManager.LanguageType.中文;
		Assert.Equal("开始游戏", label.text);
		// GetTextID returns the table row, or -1 when the text is not listed.
		Assert.Equal(3, LanguageManager.GetTextID("确定"));
		Assert.Equal(-1, LanguageManager.GetTextID("none"));
		lm.RemoveLanguageCtrl();
		Assert.Null(label.GetComponent<LanguageCtrl>());

		// Init takes its language from the saved settings.
		DataManager.mGameSettings.LanguageType = LanguageManager.LanguageType.英语;
		LanguageManager.Init();
		Assert.Equal(LanguageManager.LanguageType.英语, LanguageManager.Type);
	}

	[Fact]
	public void FitScreenStretchesOneAxis()
	{
		// Each FitScreen stretches the axis by how far the aspect exceeds 720×1280. 1440/1280 ÷
		// 720/1280 gives 2 on x, and 1440/720 ÷ 1280/720 gives 1.125 on y.
		Screen.width = 1440;
		Screen.height = 1280;
		var wide = new GameObject("wide").AddComponent<FitScreen>();
		EngineHost.Frame();
		Assert.Equal(new Vector3(2, 1, 1), wide.transform.localScale);
		Screen.width = 720;
		Screen.height = 1440;
		var tall = new GameObject("tall").AddComponent<FitScreen>();
		EngineHost.Frame();
		Assert.Equal(new Vector3(1, 1.125f, 1), tall.transform.localScale);
	}
}
