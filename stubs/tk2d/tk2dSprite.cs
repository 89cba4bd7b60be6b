// Stand-in for 2D Toolkit (tk2d): the sprite components, known only by their tint colour, and the
// sprite collection type named by tk2dRuntime.ISpriteCollectionForceBuild. Nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>A sprite collection (atlas data); none is loaded here.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
}
