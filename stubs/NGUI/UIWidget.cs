// Stand-in for the NGUI widget kit's widgets (UIWidget, UILabel, UISprite) and the assets they
// use (UIAtlas, UIFont). Nothing is drawn: they keep the values set.
using UnityEngine;

/// <summary>Base of everything drawn: size, depth and colour.</summary>
public class UIWidget : MonoBehaviour
{
    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
}

/// <summary>A text label.</summary>
public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public UIFont bitmapFont { get; set; }
}

/// <summary>A picture cut from an atlas by name.</summary>
public class UISprite : UIWidget
{
    public UIAtlas atlas { get; set; }
    public string spriteName { get; set; }
}

/// <summary>A sprite sheet asset (component of a loaded asset object).</summary>
public class UIAtlas : MonoBehaviour
{
    Material mat;
    public Material spriteMaterial { get { return mat ?? (mat = new Material()); } set { mat = value; } }
}

/// <summary>A bitmap font asset (component of a loaded asset object).</summary>
public class UIFont : MonoBehaviour
{
}
