// Stands in for NGUI 2.x layout classes: UIRoot (the project's edited copy, with scrptAtlas, scrptFont and
// scrptFont2), UIPanel, UIAnchor, UIGrid, UIDraggablePanel and UIDragPanelContents. No drawing, no dragging.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// The project's own fields: the reference atlas and fonts, each carrying a TWEAK_AtlasSwitcher.
	public UIAtlas scrptAtlas;
	public UIFont scrptFont;
	public UIFont scrptFont2;
}

public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic;
}

public class UIAnchor : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;

	// Lays the children out in cells, left to right and top to bottom (sorted by name when asked).
	public void Reposition()
	{
		List<Transform> lChildren = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) lChildren.Add(t);
		}
		if (sorted) lChildren.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });

		int x = 0;
		int y = 0;
		foreach (Transform t in lChildren)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// The bounds of the widgets under the panel.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateAbsoluteWidgetBounds(transform); }
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
