// Stands in for NGUI 2.x helpers: NGUITools (SetActive, PlaySound) and NGUIMath
// (CalculateAbsoluteWidgetBounds). Sounds go to one AudioSource; nothing is heard.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// Unity 4 path of NGUI 2.3: activating an object also activates its children when none of them is
	// active (scenes made with Unity 3.5 semantics); deactivating touches the object only.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Activate(t.GetChild(i));
		}
	}

	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || volume <= 0.01f) return null;
		if (mSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.clip = clip;
		mSource.volume = volume;
		mSource.Play();
		return mSource;
	}
}

public static class NGUIMath
{
	// World-space bounds of every widget under trans (trans included). A widget is centred on its
	// position and as large as its world scale.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		UIWidget[] widgets = trans.gameObject.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);

		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			Vector3 vSize = w.transform.lossyScale;
			Vector3 vHalf = new Vector3(Mathf.Abs(vSize.x) * 0.5f, Mathf.Abs(vSize.y) * 0.5f, 0f);
			Vector3 vPos = w.transform.position;
			vMin = Vector3.Min(vMin, vPos - vHalf);
			vMax = Vector3.Max(vMax, vPos + vHalf);
		}
		Bounds b = new Bounds();
		b.SetMinMax(vMin, vMax);
		return b;
	}
}
