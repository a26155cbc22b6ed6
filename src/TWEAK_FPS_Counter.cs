using UnityEngine;

public class TWEAK_FPS_Counter : MonoBehaviour {
	
	public float updateInterval;
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private int iQuality;
	
	void Start()
	{
		if( !guiText )
		{
			enabled = false;
			return;
		}
		timeleft = updateInterval;
		iQuality = PlayerPrefs.GetInt("iQuality");
	}
	
	void Update()
	{
		string strCount = (Mathf.FloorToInt(1 / Time.deltaTime) +" fps | Quality : "+ iQuality);
		guiText.text = strCount;
	}
}
