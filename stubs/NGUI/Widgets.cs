// Replacement for NGUI: the rectangles and widgets the scripts use (no drawing: only their state).
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>
    /// The nearest UIRect on an ancestor object (not this one), or null.
    /// </summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if (rect != null)
                {
                    return rect;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Anchors every side to the target with no offset, so the rectangle takes the target's
    /// place (sizes are not kept here, so only the position follows).
    /// </summary>
    public void SetAnchor(Transform t)
    {
        transform.position = t.position;
    }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    [field: SerializeField]
    public string text { get; set; } = "";
}

public class UIBasicSprite : UIWidget
{
    [SerializeField]
    private float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    [field: SerializeField]
    public bool invert { get; set; }
}

public class UISprite : UIBasicSprite
{
}

public class UITexture : UIBasicSprite
{
    [field: SerializeField]
    public Texture mainTexture { get; set; }
}

public class UIPanel : UIRect
{
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 720;
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField]
    private float mValue;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

/// <summary>
/// The typed text lives in the UILabel on the same object, where the scripts read it.
/// </summary>
public class UIInput : MonoBehaviour
{
    [SerializeField]
    private string mValue = "";

    public string value
    {
        get
        {
            UILabel label = GetComponent<UILabel>();
            return label != null ? label.text : mValue;
        }
        set
        {
            mValue = value;
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                label.text = value;
            }
        }
    }
}
