/*
 * Starts loading, asynchronously, the scene named by the LevelToLoad preference, then unloads
 * unused assets; in the macOS editor the load waits two seconds.
 */
using UnityEngine;

public class TWEAK_Loader : MonoBehaviour
{
	void Start ()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Invoke("LoadLevel", 2f);
        }
        else
        {
            LoadLevel();
        }
	}

    void LoadLevel()
    {
        Application.LoadLevelAsync(PlayerPrefs.GetString("LevelToLoad"));
        Resources.UnloadUnusedAssets();
    }
}
