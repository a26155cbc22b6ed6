// Stands in for NGUI 2.x (2.1.3 - 2.3.3) widgets: UIWidget, UISprite, UIFilledSprite, UILabel, UITexture,
// UIAtlas (with its Sprite) and UIFont. Nothing is drawn: widgets keep their state only. A widget's size
// is its transform's localScale, as in NGUI 2.x.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	UIAtlas.Sprite mSprite;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; mSprite = null; }
	}

	// The atlas sprite named spriteName (the atlas' first one when the name is unknown, as NGUI does).
	// Without an atlas (blank art) the sprite has an empty inner rectangle.
	public UIAtlas.Sprite sprite
	{
		get
		{
			if (mSprite == null || mSprite.name != mSpriteName)
			{
				UIAtlas a = mAtlas;
				while (a != null && a.replacement != null) a = a.replacement;
				mSprite = a != null ? a.GetSprite(mSpriteName) : null;
				if (mSprite == null && a != null && a.spriteList.Count > 0) mSprite = a.spriteList[0];
				if (mSprite == null) mSprite = new UIAtlas.Sprite { name = mSpriteName };
			}
			return mSprite;
		}
	}
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] bool mPassword;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public bool password
	{
		get { return mPassword; }
		set { mPassword = value; }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect inner;
	}

	public UIAtlas replacement;
	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		foreach (Sprite s in spriteList)
		{
			if (s.name == name) return s;
		}
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}
