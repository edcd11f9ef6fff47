// Stand-in for NGUI's drawable elements: UIRect (alpha, left/right anchors), UIWidget (color, size),
// UILabel, UIBasicSprite/UISprite/UITexture, UIPanel (alpha, clip offset) and UIAtlas.
// They keep what the game sets; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public struct AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor;
	public AnchorPoint rightAnchor;

	public abstract float alpha { get; set; }

	// Anchored layout needs real sizes on screen; there is no screen here.
	public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
}

public abstract class UIBasicSprite : UIWidget
{
	float fill = 1f;

	public float fillAmount
	{
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIPanel : UIRect
{
	float panelAlpha = 1f;
	public Vector2 clipOffset;

	public override float alpha
	{
		get { return panelAlpha; }
		set { panelAlpha = Mathf.Clamp01(value); }
	}
}

public class UIAtlas : MonoBehaviour
{
}
