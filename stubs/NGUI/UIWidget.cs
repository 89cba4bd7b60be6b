// Stand-in for NGUI 2.x's widgets (UIWidget, UILabel, UISprite): components that hold what a widget
// shows (colour, alpha, depth, text, sprite name, fill). Nothing is drawn; the host prints these values.
using UnityEngine;

/// <summary>
/// Base of every drawable NGUI element. alpha is the alpha channel of color; neither is clamped,
/// because the game writes values above 1 (alpha 256, colour alpha 4) and fades them down.
/// </summary>
public class UIWidget : MonoBehaviour
{
	// One blank placeholder texture stands in for the atlas texture of every widget.
	static Texture blankTexture;

	// Serialized, as in NGUI, so clones (Instantiate) keep what the template shows.
	[SerializeField] Color mColor = new Color(1f, 1f, 1f, 1f);
	[SerializeField] int mDepth;
	[SerializeField] Texture mTexture;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>
	/// There are no atlases here, so unless one was assigned this is a blank 1x1 texture.
	/// </summary>
	public virtual Texture mainTexture
	{
		get
		{
			if (mTexture != null)
			{
				return mTexture;
			}
			if (blankTexture == null)
			{
				blankTexture = new Texture2D(1, 1);
			}
			return blankTexture;
		}
		set { mTexture = value; }
	}
}

/// <summary>
/// A text widget. Setting null stores an empty string, as NGUI does.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineCount;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>0 means no limit.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value < 0 ? 0 : value; }
	}
}

/// <summary>
/// An atlas sprite widget, known only by its sprite name.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	/// <summary>Filled part of the sprite, clamped to 0..1 as in NGUI.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	/// <summary>
	/// The sprite's rectangle in its atlas texture, in UV units. With no atlas the sprite's pixel size
	/// is taken to be its current size, so outerUV times mainTexture's size gives the present
	/// localScale back.
	/// </summary>
	public Rect outerUV
	{
		get
		{
			Texture tex = mainTexture;
			float w = tex.width > 0 ? tex.width : 1;
			float h = tex.height > 0 ? tex.height : 1;
			Vector3 s = transform.localScale;
			return new Rect(0f, 0f, s.x / w, s.y / h);
		}
	}
}
