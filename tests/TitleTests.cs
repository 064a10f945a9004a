/*
 * Starts the game through HostScene and drives the title screen with its text commands. It checks
 * what start-up saves to PlayerPrefs, name entry and its refusals, the random name, the sound
 * toggle, purchase and restore, the rewarded start and the back key. Channel, ad and reward flags
 * set before StartGame decide which buttons appear.
 */
using UnityEngine;
using UnityEngine.UI;
using VELMENEX.DM;
using Xunit;

/// <summary>Start-up and the title screen, through the host's scene and commands.</summary>
public class TitleTests : SceneTest
{
	[Fact]
	public void StartUpOpensTheTitle()
	{
		// With audio off in prefs, start-up mutes the listener while the title clip still plays.
		PlayerPrefs.SetInt("AudioSwitch", 0);
		StartGame();
		Assert.Equal(SceneManager.SceneName.Title, SceneManager.CurrentScene);
		Assert.True(DataManager.mGameSettings.Localization);
		// The localization table is loaded, and row 0 holds "Start" in its second column.
		Assert.Equal("Start", LanguageManager.Array[0][1]);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstGame"));
		Assert.True(PlayerPrefs.GetInt("DailyInit") > 0);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(AudioManager.IsPlayingClip(0));
		Assert.Equal(new Vector2(400, 160).ToString(), ((RectTransform)Find("Title/titleNameImage")).sizeDelta.ToString());
		Assert.DoesNotContain(Logs, l => l.Contains("Exception"));
	}

	[Fact]
	public void NameEntryRefusesEmptyAndListedNamesAndKeepsAGoodOne()
	{
		StartGame();
		string generated = Host.Title.inputField.text;
		// An empty name and one containing a listed word are both refused. The field reverts,
		// nothing is saved and no ad shows.
		Run("name", "name 你傻逼");
		Assert.Equal(generated, Host.Title.inputField.text);
		Assert.True(Logged("名字不能为空") && Logged("名字包含敏感词汇"));
		Assert.False(PlayerPrefs.HasKey("PlayerName") || Logged("ShowNormal"));
		Run("name Bob");
		Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
		Assert.True(Logged("TJAds.ShowNormal"));

		// The saved name survives a reload.
		Reload();
		Assert.Equal("Bob", Host.Title.inputField.text);
	}

	[Fact]
	public void RandomNameIsSavedAndShown()
	{
		StartGame();
		Run("random");
		Assert.Equal(PlayerPrefs.GetString("PlayerName"), Host.Title.inputField.text);
		Assert.NotEqual("", Host.Title.inputField.text);
		Assert.True(Logged("TJAds.ShowNormal"));
	}

	[Fact]
	public void SoundSwitchStopsAndRestartsTheTitleSound()
	{
		StartGame();
		// Sound off stops the title clip and swaps the buttons, and sound on restarts the clip.
		Run("sound");
		Assert.False(AudioManager.SoundSwitch || AudioManager.IsPlayingClip(0));
		Assert.True(Active("Title/soundClose") && !Active("Title/soundopen"));
		Run("sound");
		Assert.True(AudioManager.SoundSwitch && AudioManager.IsPlayingClip(0));
		Assert.True(Active("Title/soundopen") && !Active("Title/soundClose"));
	}

	[Fact]
	public void PurchaseAnswersUnpaid()
	{
		StartGame();
		// The purchase answers unpaid, so Pay stays 0 and the pay button remains.
		Run("pay");
		Assert.True(Logged("Toast: 支付失败"));
		Assert.Equal(0, PlayerPrefs.GetInt("Pay"));
		Assert.True(Active("Title/PayBtn") && !Active("Title/hasPay"));
	}

	[Fact]
	public void RestoringChannelShowsAnOwnedPurchase()
	{
		// On this channel an owned product found at start is restored. Pay is set, the owned
		// marker shows and the product is consumed.
		TJApp.channel = "huawei";
		TJIap.owned.Add(new TJIap.Param { product = new Product { name = "真土豪" } });
		StartGame();
		Assert.Equal(1, PlayerPrefs.GetInt("Pay"));
		Assert.True(Active("Title/hasPay") && !Active("Title/PayBtn"));
		Assert.True(Logged("恢复购买：真土豪") && Logged("TJIap.Consume 真土豪"));
	}

	[Fact]
	public void SuperStartNeedsAReward()
	{
		StartGame();
		// Without a ready reward the button is hidden, and super start only logs that no ad is
		// available.
		Assert.False(Active("Title/adBtn"));
		Run("super");
		Assert.True(Logged("没有广告"));
		Assert.Equal(SceneManager.SceneName.Title, SceneManager.CurrentScene);

		// Once a reward is ready the button appears within 0.5 s, and super start opens a match
		// with 5 starting NPCs.
		TJAds.rewardReady = true;
		Host.Wait(0.5f);
		Assert.True(Active("Title/adBtn"));
		Run("super");
		Assert.Equal(SceneManager.SceneName.Game, SceneManager.CurrentScene);
		Assert.Equal(5, TitleScene.StartNPCCount);
	}

	[Fact]
	public void Vivo1HidesTheAdButtonWhenAdsAreOff()
	{
		// With ads off on this channel, the button stays hidden even though a reward is ready.
		TJApp.channel = "vivo1";
		TJCfg.adOpen = false;
		TJAds.rewardReady = true;
		StartGame();
		Assert.False(Active("Title/adBtn"));
	}

	[Fact]
	public void BackKeyQuits()
	{
		StartGame();
		Run("back");
		Assert.True(Host.Quit);
	}
}
