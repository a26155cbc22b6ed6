using UnityEngine;

public class TWEAK_BtnLoginSpriteHandler : MonoBehaviour
{
	public UISprite	sprtLoginImg;
	public UISprite	sprtLoginBg;
	public UISprite	sprtLoginCadre;
	private LANROREX_NetworkManager scrptNetworkManager;
	
	// Use this for initialization
	void Start ()
	{
		scrptNetworkManager = LANROREX_StaticFunctions.GetNetworkManager();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//if logged in
		if(scrptNetworkManager.GetIsLogged())
		{
			//if there is a change
			if(sprtLoginImg.spriteName != "log_in")
			{
				sprtLoginImg.spriteName = "log_in";
				sprtLoginBg.color = new Color(0x8D/(float)0xFF,0xBE/(float)0xFF,0x37/(float)0xFF);
				sprtLoginCadre.color = new Color(0x49/(float)0xFF,0x52/(float)0xFF,0x2A/(float)0xFF);
			}
		}
		else
		{
			//if there is a change
			if(sprtLoginImg.spriteName != "log_out")
			{
				sprtLoginImg.spriteName = "log_out";
				sprtLoginBg.color = new Color(231/(float)0xFF,47/(float)0xFF,47/(float)0xFF);
				sprtLoginCadre.color = new Color(0x52/(float)0xFF,0,0);
			}
		}
	}
}
