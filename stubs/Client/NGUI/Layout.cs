// Stand-in for NGUI's layout and scrolling: UIGrid, UITable, UIScrollView, UICenterOnChild,
// UIDragScrollView, SpringPanel and UITextList. Positions are plain local positions (no screen);
// a scroll view's UIPanel moves opposite to its clipOffset, as in NGUI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What UIGrid and UITable share: their children (all, or the active ones), laid out on Start and on the
// frame after the layout is enabled again.
public abstract class UILayout : MonoBehaviour
{
	public bool hideInactive;

	protected void Start()
	{
		Reposition();
		enabled = false;
	}

	protected void Update()
	{
		Reposition();
		enabled = false;
	}

	public virtual List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		return list;
	}

	public abstract void Reposition();
}

// Lays its children out in cells, row by row (or column by column), when asked, on Start,
// and on the frame after it is enabled.
public class UIGrid : UILayout
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public override List<Transform> GetChildList()
	{
		List<Transform> list = base.GetChildList();
		return sorting == Sorting.Alphabetic ? list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList() : list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public override void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

// Stacks its children in rows of `columns` cells (0: a single row), each cell as large as the
// child's UIWidget, when asked, on Start, and on the frame after it is enabled.
public class UITable : UILayout
{
	public int columns;

	public UITable() { hideInactive = true; }

	public override void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in GetChildList())
		{
			UIWidget w = t.GetComponent<UIWidget>();
			t.localPosition = new Vector3(x, -y, t.localPosition.z);
			x += w != null ? w.width : 0f;
			rowHeight = Mathf.Max(rowHeight, w != null ? w.height : 0f);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				x = 0f;
				y += rowHeight;
				rowHeight = 0f;
			}
		}
	}
}

// Follows a finger's drag (passed on by a UIDragScrollView): the content moves with it and its UIPanel's clipOffset the
// other way, as in NGUI; isDragging while the finger is down and has moved.
public class UIScrollView : MonoBehaviour
{
	bool pressed, dragStarted;

	public bool isDragging { get { return pressed && dragStarted; } }

	public void Press(bool pressed)
	{
		this.pressed = pressed;
		dragStarted = false;
	}

	public void Drag(Vector2 delta)
	{
		if (!pressed) return;
		dragStarted = true;
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= delta;
	}

	// Back to the start: the panel returns to where it was before any scrolling.
	public void ResetPosition()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		UIPanel p = GetComponent<UIPanel>();
		if (p == null) return;
		transform.localPosition += new Vector3(p.clipOffset.x, p.clipOffset.y, 0f);
		p.clipOffset = Vector2.zero;
	}
}

// Keeps one of its children in the middle of the view of the UIPanel above it (or of its own space
// when there is none): CenterOn moves the panel; Recenter picks the active child nearest the middle.
public class UICenterOnChild : MonoBehaviour
{
	Vector2 ownCenter;

	public GameObject centeredObject { get; private set; }

	protected void OnEnable() { Recenter(); }

	protected void Start() { Recenter(); }

	public void Recenter()
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		Vector2 center = panel != null ? panel.clipOffset : ownCenter;
		Transform best = null;
		float bestDistance = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy) continue;
			Vector2 p = PositionIn(t, panel);
			float d = (p - center).sqrMagnitude;
			if (d < bestDistance)
			{
				best = t;
				bestDistance = d;
			}
		}
		if (best != null) CenterOn(best);
		else centeredObject = null;
	}

	public void CenterOn(Transform target)
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		Vector2 p = PositionIn(target, panel);
		if (panel != null)
		{
			Vector2 offset = p - panel.clipOffset;
			panel.transform.localPosition -= new Vector3(offset.x, offset.y, 0f);
			panel.clipOffset = p;
		}
		else ownCenter = p;
		centeredObject = target.gameObject;
	}

	// Position of t in the panel's space (or in this object's space without a panel).
	Vector2 PositionIn(Transform t, UIPanel panel)
	{
		Transform space = panel != null ? panel.transform : transform;
		Vector3 sum = Vector3.zero;
		for (; t != null && t != space; t = t.parent) sum += t.localPosition;
		return new Vector2(sum.x, sum.y);
	}
}

// Passes a finger's press and drag on its object to the UIScrollView above it.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed)
	{
		if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView != null) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null) scrollView.Drag(delta);
	}
}

// Moves a panel towards a target local position, closing in by `strength` per second.
public class SpringPanel : MonoBehaviour
{
	Vector3 target;
	float strength;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	protected void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
	}
}

// A chat-style list of paragraphs shown in its label, one per line (the last 100 kept).
public class UITextList : MonoBehaviour
{
	const int paragraphHistory = 100;

	public UILabel textLabel;

	readonly List<string> paragraphs = new List<string>();

	public void Add(string text)
	{
		paragraphs.Add(text);
		while (paragraphs.Count > paragraphHistory) paragraphs.RemoveAt(0);
		Rebuild();
	}

	public void Clear()
	{
		paragraphs.Clear();
		Rebuild();
	}

	void Rebuild()
	{
		if (textLabel == null) textLabel = GetComponent<UILabel>();
		if (textLabel != null) textLabel.text = string.Join("\n", paragraphs);
	}
}
