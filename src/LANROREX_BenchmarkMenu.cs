/*
 * Builds the GUI camera and root, then the atlases that need that root, then starts the loading
 * screen.
 */
using UnityEngine;

public class LANROREX_BenchmarkMenu : LANROREX_BaseMenu
{
	public GUI_Loading scrptGUILoading;
	
	
	public void Start()
	{
		CreateUICamera();

        CreateAtlases(scrptRoot);

		scrptGUILoading.InitGUI(camCameraGui, false, 0, scrptRoot);
		
		scrptGUILoading.StartLoading();
	}
}
