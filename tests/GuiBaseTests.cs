// Rules of the GUI screens' common life (GUI_Base, GUI_Waiter) and of the achievements list and window.
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which these tests need because Host, the
/// static current screen and the Unity statics are shared process-wide.
/// </summary>
[Collection("Engine")]
public class GuiBaseTests
{
	/// <summary>
	/// Set by NewScene; MakeScreen passes both to InitGUI, so each test calls NewScene before
	/// making any screen.
	/// </summary>
	UIRoot root;
	Camera cam;

	/// <summary>
	/// Builds a prefab of T with one child button (BoxCollider plus UIButtonMessage), creates an
	/// instance from it, asserts that CreateGUI given an existing instance returns that same
	/// instance, then sets it up under root with cam.
	/// </summary>
	T MakeScreen<T>(string name) where T : GUI_Base
	{
		T prefab = null;
		Host.Load(() =>
		{
			GameObject go = new GameObject(name);
			prefab = go.AddComponent<T>();
			new GameObject("Btn", typeof(BoxCollider), typeof(UIButtonMessage)).transform.parent = go.transform;
			Host.MakePrefab(go);
		});
		T gui = prefab.CreateGUI(null) as T;
		Assert.Same(gui, prefab.CreateGUI(gui));
		gui.InitGUI(cam, true, 1, root);
		return gui;
	}

	void NewScene()
	{
		// The static current screen is cleared by hand so each test starts without one; the waiter
		// test asserts it stays null.
		Host.Reset();
		LANROREX_StaticFunctions.scrptCurrentGui = null;
		Host.Load(() =>
		{
			root = new GameObject("UI Root").AddComponent<UIRoot>();
			cam = new GameObject("Camera").AddComponent<Camera>();
		});
	}

	[Fact]
	public void ScreensShowHideAndTrackTheCurrentAndPreviousOne()
	{
		NewScene();
		GUI_Loading a = MakeScreen<GUI_Loading>("A");
		GUI_Loading b = MakeScreen<GUI_Loading>("B");
		Assert.True(a.gameObject.active);
		Host.Frame();
		// A new screen is active until the first frame, which hides it.
		Assert.False(a.gameObject.active);
		Assert.Same(root.transform, a.transform.parent);

		a.ShowGUI(null);
		Assert.True(a.gameObject.active);
		Assert.Same(a, LANROREX_StaticFunctions.scrptCurrentGui);

		a.HideGUITweenToLeft();
		b.ShowGUITween(a, 1);
		Assert.Same(a, b.scrptPreviousGUI);
		Assert.Same(b, LANROREX_StaticFunctions.scrptCurrentGui);
		// b starts right of centre; the next lines wait up to two seconds for it to slide to zero
		// while a hides.
		Assert.True(b.transform.localPosition.x > 0f);
		Assert.True(Host.RunUntil(() => !a.gameObject.active, 2f));
		Assert.True(Host.RunUntil(() => b.transform.localPosition == Vector3.zero, 2f));

		a.ShowGUITween(b);
		// Shown with b as the screen it came from, a enters from the left.
		Assert.True(a.transform.localPosition.x < 0f);
		b.HideGUI();
		Assert.False(b.gameObject.active);
		Assert.Same(a, LANROREX_StaticFunctions.scrptCurrentGui);
	}

	[Fact]
	public void LeavingScreenLosesItsButtonsUntilShownAgain()
	{
		NewScene();
		GUI_Loading a = MakeScreen<GUI_Loading>("A");
		a.ShowGUI();
		Collider btn = a.GetComponentInChildren<UIButtonMessage>().collider;
		a.HideGUITweenToRight();
		Assert.False(btn.enabled);
		a.ShowGUITween(null);
		Assert.True(btn.enabled);

		a.DisableButtons();
		Assert.False(btn.enabled);
		a.EnableButtons();
		Assert.True(btn.enabled);
	}

	[Fact]
	public void WaiterCoversWithoutBecomingCurrentAndTimesOut()
	{
		NewScene();
		GUI_End end = MakeScreen<GUI_End>("End");
		// Called before any waiter is set; the test only needs it not to throw.
		end.EndWait(true);
		GUI_Waiter waiter = MakeScreen<GUI_Waiter>("Waiter");
		end.SetGUIWaiter(waiter);
		end.EndWait(true);
		Assert.True(waiter.gameObject.active);
		// The waiter covers the screen but is not made the current one.
		Assert.Null(LANROREX_StaticFunctions.scrptCurrentGui);
		end.EndWait(false);
		Assert.False(waiter.gameObject.active);

		waiter.StartWaiting(0.2f);
		// StartWaiting hides the waiter by itself once 0.2 seconds pass; RunUntil gives false if
		// two seconds pass first.
		Assert.True(Host.RunUntil(() => !waiter.gameObject.active, 2f));
	}

	/// <summary>
	/// Title and description labels sit on the window's own object; rewards and the awarded sprite
	/// sit on children.
	/// </summary>
	GUI_AchievementWindow Window(string name)
	{
		GUI_AchievementWindow w = new GameObject(name).AddComponent<GUI_AchievementWindow>();
		w.lblTitle = w.gameObject.AddComponent<UILabel>();
		w.lblDescription = w.gameObject.AddComponent<UILabel>();
		w.lblRewards = new GameObject("R").AddComponent<UILabel>();
		w.sprtAwarded = new GameObject("S").AddComponent<UISprite>();
		w.lblRewards.transform.parent = w.sprtAwarded.transform.parent = w.transform;
		return w;
	}

	LANROREX_DataManager Data()
	{
		LANROREX_DataManager dm = null;
		Host.Load(() =>
		{
			GameObject go = new GameObject("Data");
			go.tag = "DataManager";
			dm = go.AddComponent<LANROREX_DataManager>();
		});
		// Two achievements, of which the second array lists only a2 as awarded; the list test
		// expects a2 unlocked and a1 locked.
		dm.SetAchievements(JsonMapper.ToObject("[{'_id':'a1','name':'One','description':'d','rewards':{'payable_games':2}},"
			+ "{'_id':'a2','name':'Two','description':'d','rewards':{'payable_games':3}}]"), JsonMapper.ToObject("['a2']"));
		return dm;
	}

	[Fact]
	public void AchievementsListMarksTheAwardedOnes()
	{
		NewScene();
		Data();
		GUI_Achievements ach = MakeScreen<GUI_Achievements>("Achievements");
		Host.Load(() =>
		{
			ach.scrptGrid = new GameObject("Grid").AddComponent<UIGrid>();
			ach.scrptGrid.transform.parent = ach.transform;
			ach.goAchievementWindowPrefab = Host.MakePrefab(Window("Line").gameObject);
		});
		ach.FillAchievement();
		// Filling twice must still give two lines, not four.
		ach.FillAchievement();
		ach.ShowGUI(null);
		Host.Frame();

		GUI_AchievementWindow[] lines = ach.scrptGrid.GetComponentsInChildren<GUI_AchievementWindow>();
		Assert.Equal(2, lines.Length);
		Assert.Equal("One", lines[0].lblTitle.text);
		Assert.Equal("achievement_locked", lines[0].sprtAwarded.spriteName);
		// The rewards label shows a2's payable_games value.
		Assert.Equal("3", lines[1].lblRewards.text);
		Assert.Equal("achievement_unlocked", lines[1].sprtAwarded.spriteName);
	}

	[Fact]
	public void AchievementWindowSlidesInAndOutThenTells()
	{
		NewScene();
		LANROREX_DataManager dm = Data();
		GUI_AchievementWindow w = null;
		Host.Load(() =>
		{
			w = Window("Window");
			w.tweenWindow = w.gameObject.AddComponent<TweenPosition>();
			w.tweenWindow.duration = 0.1f;
			w.fStayDuration = 0.1f;
		});
		Host.Frame();
		Assert.False(w.gameObject.active);

		int iDone = 0;
		w.evtTweenFinished += () => iDone++;
		w.ShowAnimatedAchivement(dm.ConsumeAchievement("a1"), 0.1f);
		Assert.True(w.gameObject.active);
		Assert.Equal("One", w.lblTitle.text);
		Assert.True(Host.RunUntil(() => iDone == 1, 3f));
		Assert.False(w.gameObject.active);

		w.ShowAnimatedAchivement(dm.ConsumeAchievement("a2"), 0f);
		// Stopping right after showing must leave the window hidden and the finished event
		// unfired, so iDone stays at one.
		w.StopTween();
		Host.Run(0.5f);
		Assert.Equal(1, iDone);
		Assert.False(w.gameObject.active);
	}
}
