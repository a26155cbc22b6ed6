// Rules of the game's own small classes: platform and screen, the store wrapper, the sound player, the tutorial.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The method is private. It is reached only through the name passed to the store calls.
/// </summary>
public class BillReceiver : MonoBehaviour
{
	public List<StoreKitCollection.eResponseType> lAnswers = new List<StoreKitCollection.eResponseType>();

	void OnResponseFromBillReceived(StoreKitCollection.eResponseType _eAnswer)
	{
		lAnswers.Add(_eAnswer);
	}
}

[Collection("Engine")]
public class OwnClassesTests
{
	[Fact]
	public void PlatformFlagsAndScreenTypeFollowTheDevice()
	{
		try
		{
			Host.Platform = RuntimePlatform.Android;
			Assert.True(LANROREX_StaticFunctions.GetIsMobileDevice());
			Assert.False(LANROREX_StaticFunctions.GetIsWebVersion());
			Host.Platform = RuntimePlatform.OSXWebPlayer;
			Assert.False(LANROREX_StaticFunctions.GetIsMobileDevice());
			Assert.True(LANROREX_StaticFunctions.GetIsWebVersion());
			Host.Platform = RuntimePlatform.WindowsPlayer;
			Assert.False(LANROREX_StaticFunctions.GetIsMobileDevice() || LANROREX_StaticFunctions.GetIsWebVersion());

			// Each row holds a width, a height and the expected screen type. 1024×768 and 768×1024
			// give the same type, so orientation alone does not change it.
			int[][] sizes = { new[] { 480, 320, 0 }, new[] { 1024, 768, 1 }, new[] { 768, 1024, 1 }, new[] { 2048, 1536, 2 } };
			foreach (int[] s in sizes)
			{
				Host.SetScreen(s[0], s[1]);
				Assert.Equal(s[2], LANROREX_StaticFunctions.ComputeScreenType());
			}
		}
		finally
		{
			// Puts back the platform and screen that the other tests expect, even when an assert
			// fails.
			Host.Platform = RuntimePlatform.WindowsPlayer;
			Host.SetScreen(1024, 768);
		}
	}

	[Fact]
	public void FullScreenSwitchComesBackToTheWindowSize()
	{
		Host.SetScreen(800, 600);
		Screen.fullScreen = false;
		// The 800×600 window size is recorded while windowed, before the first switch. Leaving
		// full screen at 1920×1080 must then come back to exactly that size.
		LANROREX_StaticFunctions.ComputeScreenInitSize();
		LANROREX_StaticFunctions.SwitchFullScreen();
		Assert.True(Screen.fullScreen);
		Host.SetScreen(1920, 1080);
		LANROREX_StaticFunctions.SwitchFullScreen();
		Assert.False(Screen.fullScreen);
		Assert.Equal(800, Screen.width);
		Assert.Equal(600, Screen.height);
		// The default size is restored only when every assert passes, since this is not in a
		// finally block.
		Host.SetScreen(1024, 768);
	}

	/// <summary>
	/// Set by NewStore. Each test gets its own instance, so these fields never carry over from one
	/// test to another.
	/// </summary>
	LANROREX_StoreKit scrptStoreKit;
	BillReceiver scrptReceiver;

	void NewStore(RuntimePlatform _platform)
	{
		Host.Reset();
		// The platform is set before Host.Load creates the store and its receiver.
		Host.Platform = _platform;
		Host.Load(() =>
		{
			scrptStoreKit = new GameObject("StoreKit").AddComponent<LANROREX_StoreKit>();
			scrptReceiver = new GameObject("Billz").AddComponent<BillReceiver>();
		});
	}

	[Fact]
	public void StoreAnswersUnpaidPurchaseAndEmptyRecoveryAndNoMarketOffMobile()
	{
		try
		{
			NewStore(RuntimePlatform.Android);
			scrptStoreKit.BuyItem("pack1", scrptReceiver.gameObject, "OnResponseFromBillReceived");
			scrptStoreKit.RecoverItems(scrptReceiver.gameObject, "OnResponseFromBillReceived");
			Host.Platform = RuntimePlatform.WindowsWebPlayer;
			scrptStoreKit.BuyItem("pack1", scrptReceiver.gameObject, "OnResponseFromBillReceived");
			// All three answers are asserted without running any frames, so each one must arrive
			// during its call. The last answer comes after the platform was switched to a web
			// player, which shows that the store reads the platform at each purchase.
			Assert.Equal(new[] { StoreKitCollection.eResponseType.purchaseFailed, StoreKitCollection.eResponseType.noPendingTransactions,
				StoreKitCollection.eResponseType.noMarketFound }, scrptReceiver.lAnswers);
		}
		finally
		{
			Host.Platform = RuntimePlatform.WindowsPlayer;
		}
	}

	[Fact]
	public void StoreReportsAPaidPurchase()
	{
		try
		{
			NewStore(RuntimePlatform.IPhonePlayer);
			// A static flag, so it is cleared in the finally block to keep the other tests on
			// unpaid purchases.
			PlatformStore.bPaid = true;
			scrptStoreKit.BuyItem("pack2", scrptReceiver.gameObject, "OnResponseFromBillReceived");
			Assert.Equal(new[] { StoreKitCollection.eResponseType.purchaseSuccessful }, scrptReceiver.lAnswers);
		}
		finally
		{
			PlatformStore.bPaid = false;
			Host.Platform = RuntimePlatform.WindowsPlayer;
		}
	}

	[Fact]
	public void SoundsFollowGlobalVolumesAndPauseWithTheGameButNotMusicOrTimeScaleIndependantOnes()
	{
		Host.Reset();
		// These are set before Host.Load, so the player starts with sound on and music off. The
		// music therefore plays at 0 while "hit" takes its 0.5.
		PlayerPrefs.SetInt("CfgSound", 1);
		PlayerPrefs.SetInt("CfgMusic", 0);
		TWEAK_Sound scrptSound = null;
		LANROREX_Sound scrptBank = null;
		Host.Load(() =>
		{
			LANROREX_VariableStore store = new GameObject("Store").AddComponent<LANROREX_VariableStore>();
			scrptBank = store.scrptSound = new GameObject("Bank").AddComponent<LANROREX_Sound>();
			scrptBank.acSounds = new[] { new AudioClip("_default", 1f), new AudioClip("hit", 5f), new AudioClip("slow", 5f), new AudioClip("music", 60f) };
			scrptSound = new GameObject("Player").AddComponent<TWEAK_Sound>();
		});
		AudioSource hit = scrptSound.CreateSoundInMap(new GameObject("A"), "hit", false);
		AudioSource slow = scrptSound.CreateSoundInMap(new GameObject("B"), "slow", false);
		AudioSource music = scrptSound.CreateSoundInMap(new GameObject("C"), "music", false);

		scrptSound.PlaySound("hit", 0.5f);
		scrptSound.PlaySoundTimeScaleIndependant("slow");
		scrptSound.PlayMusic("music", 0.2f);
		Assert.True(hit.isPlaying && slow.isPlaying && music.isPlaying && music.loop);
		Assert.Equal(0.5f, hit.volume);
		Assert.Equal(0f, music.volume);

		PlayerPrefs.SetInt("CfgMusic", 1);
		// After CfgMusic is set to 1, the bank reads it again and the music takes the 0.2 it was
		// given. The value is compared to 3 decimals.
		scrptBank.MuteMusicChanged();
		Assert.Equal(0.2f, music.volume, 3);

		// Pausing stops only the plain sound. The time-scale-independent sound and the music keep
		// playing.
		scrptBank.PauseAllSound();
		Assert.False(hit.isPlaying);
		Assert.True(slow.isPlaying && music.isPlaying);
		scrptBank.UnpauseAllSound();
		Assert.True(hit.isPlaying);

		scrptSound.StopSound("hit");
		Assert.False(hit.isPlaying);
		// Removed so later tests start without these keys.
		PlayerPrefs.DeleteKey("CfgSound");
		PlayerPrefs.DeleteKey("CfgMusic");
	}

	[Fact]
	public void TutorialRunnerWaitsAtAStepUntilItsOwnGesture()
	{
		string sPrefs = Path.Combine(Path.GetTempPath(), "owncls-" + System.Guid.NewGuid() + ".txt");
		try
		{
			// Kept in a helper so that the finally block clears the prefs file and the host even
			// when an assert inside it throws.
			PlayTheFirstTutorialStep(sPrefs);
		}
		finally
		{
			Host.Reset();
			Host.PrefsFile = null;
			File.Delete(sPrefs);
		}
	}

	void PlayTheFirstTutorialStep(string _sPrefs)
	{
		Host.Reset();
		Game.Start(new Options { PrefsFile = _sPrefs });
		PlayerPrefs.SetInt("iQuality", 2);
		// Forces the tutorial. Like iQuality, it is written right after Game.Start.
		PlayerPrefs.SetInt("bNeedTutorial", 1);
		Assert.True(Host.RunUntil(() => Game.ShownScreens().Any(s => s is GUI_Home), 30f));
		Assert.True(Game.Click("Play"));
		Assert.True(Host.RunUntil(() => Game.ShownScreens().Any(s => s is GUI_BoostSelection), 30f));
		Assert.True(Game.Click("Play"));

		LANROREX_VariableStore store = LANROREX_StaticFunctions.GetVariableStore();
		UILabel lblHint = store.scrptInGameMenu.GetGuiTutorial().lblText;
		// The hint label filling means the first tutorial step has been reached.
		Assert.True(Host.RunUntil(() => !string.IsNullOrEmpty(lblHint.text), 20f));
		AI_Player player = store.scrptPlayer;
		Vector3 vAtStep = player.GetSplineTransform().position;

		// These two gestures are not the one the step waits for. Half a second later the runner
		// has not moved and is still in the middle lane.
		Game.Execute("key right");
		Game.Execute("key up");
		Host.Run(0.5f);
		Assert.Equal(vAtStep, player.GetSplineTransform().position);
		Assert.Equal(AdditionnalCollection.eSide.Middle, player.GetPlayerSplineSide());

		// Left is the expected gesture. The runner changes lane, moves on by more than 1 unit and
		// stays in the Tutorial state.
		Game.Execute("key left");
		Assert.True(Host.RunUntil(() => player.GetPlayerSplineSide() == AdditionnalCollection.eSide.Left, 2f));
		Assert.True(Host.RunUntil(() => Vector3.Distance(vAtStep, player.GetSplineTransform().position) > 1f, 2f));
		Assert.Equal(AdditionnalCollection.eGameState.Tutorial, store.scrptGameManager.state);
	}
}
