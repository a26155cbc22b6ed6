/*
 * Exists only in web player builds. It toggles full screen on press and keeps the button sprite
 * matching the current screen mode.
 */
using UnityEngine;

public class TWEAK_BtnFSHandler : MonoBehaviour
{
	public UISprite		sprite;
	private int			iCptDelay;
	private bool		bNeedToNotifyResolutionChanged;
	
	private void Awake()
	{
		if(Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			Destroy(this.gameObject);
		}
	}
	
	public void OnBtnFullScreen()
	{
		LANROREX_StaticFunctions.SwitchFullScreen();
	}
	
	private void Update()
	{
		// Compared first, so the sprite name is assigned only when the mode actually changes.
		if(Screen.fullScreen && sprite.spriteName != "btn_full_screen_off")
		{
			sprite.spriteName = "btn_full_screen_off";
		}
		else if(!Screen.fullScreen && sprite.spriteName != "btn_full_screen")
		{
			sprite.spriteName = "btn_full_screen";
		}
	}
}
