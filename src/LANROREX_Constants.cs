/***********************************************
  * LANROREX_Constants
  ***********************************************/


public class LANROREX_Constants
{
	/// <summary>
	/// Art size for the screen, as LANROREX_StaticFunctions.ComputeScreenType returns it.
	/// </summary>
	public enum eScreenType
	{
		SCREEN_SD	= 0,
		SCREEN_HD	= 1,
		SCREEN_UD	= 2
	}
}
