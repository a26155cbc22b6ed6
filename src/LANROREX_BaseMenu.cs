/*
 * Base for menus that sets up a persistent GUI root and camera, rebuilds three atlas switchers and
 * spawns fade overlays. CreateUICamera must run before CreateAtlases or ResolutionChanged, since
 * both read the UIRoot it finds.
 */
using UnityEngine;

public class LANROREX_BaseMenu : IgnoreTimeScale
{
	public TWEAK_FadeToBlack scrptFadeToBlackPrefab;

	public GameObject goRoot;
	
	protected Camera camCameraGui;
    protected UIRoot scrptRoot;
	
	protected TWEAK_AtlasSwitcher scrptAtlasSwitcher;
	protected TWEAK_AtlasSwitcher scrptFontSwitcher;
	protected TWEAK_AtlasSwitcher scrptFont2Switcher;
	
	protected void CreateUICamera()
	{
		// An existing GUIRoot is reused; otherwise the prefab is instantiated and goRoot then
		// points at the instance. Either way the root survives scene loads.
		if(GameObject.FindGameObjectWithTag("GUIRoot") == null)
		{
			goRoot = Instantiate(goRoot) as GameObject;

		}
		else
		{
			goRoot = GameObject.FindGameObjectWithTag("GUIRoot");
		}

		DontDestroyOnLoad(goRoot);

		camCameraGui = GameObject.FindGameObjectWithTag("GUICamera").camera;
		scrptRoot = goRoot.GetComponent<UIRoot>();
	}
	
	protected void CreateAtlases(UIRoot scrptRoot)
	{
		/////////////// UI ///////////////
		scrptAtlasSwitcher = scrptRoot.scrptAtlas.GetComponent<TWEAK_AtlasSwitcher>();
		scrptAtlasSwitcher.CreateAtlas();

		scrptFontSwitcher = scrptRoot.scrptFont.GetComponent<TWEAK_AtlasSwitcher>();
		scrptFontSwitcher.CreateAtlas();
		
		scrptFont2Switcher = scrptRoot.scrptFont2.GetComponent<TWEAK_AtlasSwitcher>();
		scrptFont2Switcher.CreateAtlas();
	}
	
	public virtual void ResolutionChanged()
	{
		// Switchers are fetched lazily, so this works even when CreateAtlases has not run.
		if (scrptAtlasSwitcher == null)
        {
            scrptAtlasSwitcher = scrptRoot.scrptAtlas.GetComponent<TWEAK_AtlasSwitcher>();
        }
        
		scrptAtlasSwitcher.CreateAtlas();

        if (scrptFontSwitcher == null)
        {
            scrptFontSwitcher = scrptRoot.scrptFont.GetComponent<TWEAK_AtlasSwitcher>();
        }

		scrptFontSwitcher.CreateAtlas();

        if (scrptFont2Switcher == null)
        {
            scrptFont2Switcher = scrptRoot.scrptFont2.GetComponent<TWEAK_AtlasSwitcher>();
        }
		
		scrptFont2Switcher.CreateAtlas();
	}
	
	public void FadeToBlack(float _fDurationStay, float _fDurationOut)
	{
		// Each call instantiates a new overlay from the prefab. This overload only fades out,
		// while the other fades in first.
		TWEAK_FadeToBlack scrptFadeToBlack = Instantiate(scrptFadeToBlackPrefab) as TWEAK_FadeToBlack;
		scrptFadeToBlack.FadeOut(_fDurationStay, _fDurationOut);
	}

	public void FadeToBlack(float _fDurationIn, float _fDurationStay, float _fDurationOut)
	{
		TWEAK_FadeToBlack scrptFadeToBlack = Instantiate(scrptFadeToBlackPrefab) as TWEAK_FadeToBlack;
		scrptFadeToBlack.Fade(_fDurationIn, _fDurationStay, _fDurationOut);
	}
}
