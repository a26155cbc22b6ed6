/***********************************************
  * TWEAK_AtlasSwitcher
  ***********************************************/

using UnityEngine;


/// <summary>
/// Points a UI atlas or font reference at the resource made for the current screen size, as its replacement.
/// </summary>
public class TWEAK_AtlasSwitcher : MonoBehaviour
{
	/// <summary>
	/// Chooses which reference is refreshed: the atlas, the font, or the second font set.
	/// </summary>
	public AdditionnalCollection.eAtlasType		atlasType;
	public UIAtlas								scrptAtlas;
	public UIFont								scrptFont;


	// Create the atlas (load the prefabs).
	public void		CreateAtlas()
	{
		// Screen types 0, 1 and 2 pick the SD, HD and UD resources; any other value leaves both
		// references as they were.
		int		iScreenType = LANROREX_StaticFunctions.ComputeScreenType();

		if ( atlasType == AdditionnalCollection.eAtlasType.Atlas )
		{
			switch ( iScreenType )
			{
			case (int)LANROREX_Constants.eScreenType.SCREEN_SD:
				// Loading is skipped only when the current reference already has a replacement
				// with the wanted name. Otherwise the asset is loaded from Resources/Atlas as the
				// reference's replacement, and a missing asset leaves the replacement null.
				if ( scrptAtlas == null || scrptAtlas.replacement == null || scrptAtlas.replacement.name != "Atlas_SD" )
				{ scrptAtlas.replacement = Resources.Load( "Atlas/Atlas_SD", typeof( UIAtlas ) ) as UIAtlas; }
				break;
			case (int)LANROREX_Constants.eScreenType.SCREEN_HD:
				if ( scrptAtlas == null || scrptAtlas.replacement == null || scrptAtlas.replacement.name != "Atlas_HD" )
				{ scrptAtlas.replacement = Resources.Load( "Atlas/Atlas_HD", typeof( UIAtlas ) ) as UIAtlas; }
				break;
			case (int)LANROREX_Constants.eScreenType.SCREEN_UD:
				if ( scrptAtlas == null || scrptAtlas.replacement == null || scrptAtlas.replacement.name != "Atlas_UD" )
				{ scrptAtlas.replacement = Resources.Load( "Atlas/Atlas_UD", typeof( UIAtlas ) ) as UIAtlas; }
				break;
			}
		}
		else if ( atlasType == AdditionnalCollection.eAtlasType.AtlasFont )
		{
			switch ( iScreenType )
			{
			case (int)LANROREX_Constants.eScreenType.SCREEN_SD:
				// Same rule for fonts: the replacement name decides whether Font_SD must be
				// loaded.
				if ( scrptFont == null || scrptFont.replacement == null || scrptFont.replacement.name != "Font_SD" )
				{ scrptFont.replacement = Resources.Load( "Atlas/Font_SD", typeof( UIFont ) ) as UIFont; }
				break;
			case (int)LANROREX_Constants.eScreenType.SCREEN_HD:
				if ( scrptFont == null || scrptFont.replacement == null || scrptFont.replacement.name != "Font_HD" )
				{ scrptFont.replacement = Resources.Load( "Atlas/Font_HD", typeof( UIFont ) ) as UIFont; }
				break;
			case (int)LANROREX_Constants.eScreenType.SCREEN_UD:
				if ( scrptFont == null || scrptFont.replacement == null || scrptFont.replacement.name != "Font_UD" )
				{ scrptFont.replacement = Resources.Load( "Atlas/Font_UD", typeof( UIFont ) ) as UIFont; }
				break;
			}
		}
		else if ( atlasType == AdditionnalCollection.eAtlasType.AtlasFont2 )
		{
			switch ( iScreenType )
			{
			case (int)LANROREX_Constants.eScreenType.SCREEN_SD:
				// The second font set uses the same resolutions under its own resource names.
				if ( scrptFont == null || scrptFont.replacement == null || scrptFont.replacement.name != "Font_SD_Floraless" )
				{ scrptFont.replacement = Resources.Load( "Atlas/Font_SD_Floraless", typeof( UIFont ) ) as UIFont; }
				break;
			case (int)LANROREX_Constants.eScreenType.SCREEN_HD:
				if ( scrptFont == null || scrptFont.replacement == null || scrptFont.replacement.name != "Font_HD_Floraless" )
				{ scrptFont.replacement = Resources.Load( "Atlas/Font_HD_Floraless", typeof( UIFont ) ) as UIFont; }
				break;
			case (int)LANROREX_Constants.eScreenType.SCREEN_UD:
				if ( scrptFont == null || scrptFont.replacement == null || scrptFont.replacement.name != "Font_UD_Floraless" )
				{ scrptFont.replacement = Resources.Load( "Atlas/Font_UD_Floraless", typeof( UIFont ) ) as UIFont; }
				break;
			}
		}

		// Frees loaded assets that nothing references any more, such as a resource of another
		// resolution that was dropped above.
		Resources.UnloadUnusedAssets();
	}
}
