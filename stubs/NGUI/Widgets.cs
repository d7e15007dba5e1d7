// Stand-in for the NGUI toolkit's widgets (not the real library): rects keep alpha, colour, size, depth, text, sprite and anchors; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public float relative;
        public int absolute;

        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint rightAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    // Own alpha times the alpha of the nearest UIRect above this one.
    public float finalAlpha
    {
        get
        {
            var above = transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null;
            return above != null ? alpha * above.finalAlpha : alpha;
        }
    }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    /// <summary>
    /// Any value is stored here, while NGUI clamps width and height to the widget's minimum size.
    /// </summary>
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UILabel : UIWidget
{
    [SerializeField] protected string mText = "";

    public string text { get { return mText; } set { mText = value; } }
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }
    public enum Flip { Nothing, Horizontally }

    [SerializeField] protected UIAtlas mAtlas;
    [SerializeField] protected string mSpriteName;
    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    /// <summary>
    /// Read-only here, while NGUI's UISprite also lets the type be set.
    /// </summary>
    public virtual Type type { get { return mType; } }
    public Flip flip { get { return mFlip; } set { mFlip = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIPanel : UIRect
{
    [SerializeField] protected float mAlpha = 1f;
    // Panels with a greater depth are drawn, and touched, over the others.
    public int depth;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Nothing here scales the root, while NGUI's UIRoot sets its own scale from manualHeight and
    /// the screen height.
    /// </summary>
    public int manualHeight = 1920;
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

// Carries an animated alpha value onto the widget or panel on the same object (an Animation sets the field).
public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;

    UIWidget mWidget;
    UIPanel mPanel;

    void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        mPanel = GetComponent<UIPanel>();
        LateUpdate();
    }

    void LateUpdate()
    {
        if (mWidget == null && mPanel == null) { mWidget = GetComponent<UIWidget>(); mPanel = GetComponent<UIPanel>(); }
        if (mWidget != null) mWidget.alpha = alpha;
        if (mPanel != null) mPanel.alpha = alpha;
    }
}
