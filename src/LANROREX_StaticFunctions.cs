/***********************************************
  * LANROREX_StaticFunctions
  ***********************************************/

using UnityEngine;


/// <summary>
/// Finds the game's managers and tells which build and which screen the game runs on.
/// </summary>
public static class LANROREX_StaticFunctions
{
	#region :: VARIABLES ::
	#region :::: Public ::::
	/// <summary>
	/// The screen that has the focus; the G-cluster cursor moves over its buttons.
	/// </summary>
	public static GUI_Base						scrptCurrentGui;

	/// <summary>
	/// Build settings, set by whoever starts the game (off by default).
	/// </summary>
	public static bool							bGClusterVersion = false;
	public static bool							bStandAloneVersion = false;
	#endregion

	#region :::: Private ::::
	private static LANROREX_DataManager			scrptDataManager;
	private static LANROREX_NetworkManager		scrptNetworkManager;
	private static LANROREX_ShareManager		scrptShareManager;
	private static LANROREX_StoreKit			scrptStoreKit;
	private static LANROREX_VariableStore		scrptVariableStore;

	/// <summary>
	/// Window size to come back to when leaving full screen.
	/// </summary>
	private static int							iInitScreenWidth;
	private static int							iInitScreenHeight;
	#endregion
	#endregion

	#region ::: METHODS :::
	#region :::: Managers ::::
	public static LANROREX_DataManager GetDataManager()
	{
		if (scrptDataManager == null)
		{
			scrptDataManager = FindComponentByTag<LANROREX_DataManager>("DataManager");
		}
		return scrptDataManager;
	}

	public static LANROREX_NetworkManager GetNetworkManager()
	{
		if (scrptNetworkManager == null)
		{
			scrptNetworkManager = FindComponentByTag<LANROREX_NetworkManager>("NetworkManager");
		}
		return scrptNetworkManager;
	}

	public static LANROREX_ShareManager GetShareManager()
	{
		if (scrptShareManager == null)
		{
			scrptShareManager = FindComponentByTag<LANROREX_ShareManager>("LANROREX_ShareManager");
		}
		return scrptShareManager;
	}

	public static LANROREX_StoreKit GetStoreKit()
	{
		if (scrptStoreKit == null)
		{
			scrptStoreKit = FindComponentByTag<LANROREX_StoreKit>("LANROREX_StoreKit");
		}
		return scrptStoreKit;
	}

	/// <summary>
	/// The scene's store; it is searched for, not registered, so it can be reached from any Awake.
	/// </summary>
	public static LANROREX_VariableStore GetVariableStore()
	{
		if (scrptVariableStore == null)
		{
			scrptVariableStore = Object.FindObjectOfType(typeof(LANROREX_VariableStore)) as LANROREX_VariableStore;
		}
		return scrptVariableStore;
	}

	private static T FindComponentByTag<T>(string _sTag) where T : Component
	{
		GameObject goManager = GameObject.FindGameObjectWithTag(_sTag);
		if (goManager == null)
		{
			return null;
		}
		return goManager.GetComponent<T>();
	}
	#endregion

	#region :::: Platform ::::
	public static bool GetIsMobileDevice()
	{
		return Application.platform == RuntimePlatform.Android
			|| Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool GetIsWebVersion()
	{
		return Application.platform == RuntimePlatform.WindowsWebPlayer
			|| Application.platform == RuntimePlatform.OSXWebPlayer;
	}

	public static bool GetIsGClusterVersion()
	{
		return bGClusterVersion;
	}

	public static bool GetIsStandAloneVersion()
	{
		return bStandAloneVersion;
	}
	#endregion

	#region :::: Screen ::::
	/// <summary>
	/// 0 (SD), 1 (HD) or 2 (UD), from the longer side of the screen: under 960 pixels SD,
	/// under 2048 HD, else UD.
	/// </summary>
	public static int ComputeScreenType()
	{
		int iLongSide = Mathf.Max(Screen.width, Screen.height);

		if (iLongSide < 960)
		{
			return (int)LANROREX_Constants.eScreenType.SCREEN_SD;
		}
		else if (iLongSide < 2048)
		{
			return (int)LANROREX_Constants.eScreenType.SCREEN_HD;
		}
		return (int)LANROREX_Constants.eScreenType.SCREEN_UD;
	}

	/// <summary>
	/// Keeps the window size, taken while not in full screen, for SwitchFullScreen.
	/// </summary>
	public static void ComputeScreenInitSize()
	{
		if (!Screen.fullScreen)
		{
			iInitScreenWidth = Screen.width;
			iInitScreenHeight = Screen.height;
		}
	}

	/// <summary>
	/// Goes full screen (the player takes the display's size), or back to the kept window size.
	/// </summary>
	public static void SwitchFullScreen()
	{
		if (Screen.fullScreen)
		{
			Screen.SetResolution(iInitScreenWidth, iInitScreenHeight, false);
		}
		else
		{
			ComputeScreenInitSize();
			Screen.fullScreen = true;
		}
	}
	#endregion
	#endregion
}
