// Stand-in for the dfGUI plug-in's controls: visibility, enabling, z-order, texts, sprites, position, size and bounds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void dfMouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);

public class dfMouseEventArgs
{
    public dfMouseEventArgs(dfControl source, Vector2 position) { Source = source; Position = position; }
    public dfControl Source { get; private set; }
    public Vector2 Position { get; private set; }
    public bool Used { get; private set; }
    public void Use() { Used = true; }
}

public class dfControl : MonoBehaviour
{
    // World units per pixel: Position and Size are in pixels, the transform and GetBounds in world units.
    public static float PixelsToUnits = 0.01f;
    static int topZ, bottomZ;

    [SerializeField] protected bool isVisible = true;
    [SerializeField] protected bool isEnabled = true;
    [SerializeField] protected Vector2 size = new Vector2(100, 40);
    [SerializeField] protected float opacity = 1f;
    [SerializeField] protected int zOrder;

    // Raised when a click reaches this control (from it or bubbling up from a child), as an event binding would.
    public event dfMouseEventHandler Click;

    public dfControl Parent { get { return transform.parent == null ? null : transform.parent.gameObject.GetComponentInParent<dfControl>(); } }

    public bool IsVisible
    {
        get { dfControl p = Parent; return isVisible && gameObject.activeInHierarchy && (p == null || p.IsVisible); }
        set
        {
            if (isVisible == value) return;
            isVisible = value;
            ReflectionExtensions.Signal(gameObject, "OnIsVisibleChanged", this, value);
        }
    }
    public void Show() { IsVisible = true; }
    public void Hide() { IsVisible = false; }

    public bool IsEnabled
    {
        get { dfControl p = Parent; return isEnabled && (p == null || p.IsEnabled); }
        set { isEnabled = value; }
    }

    public int ZOrder { get { return zOrder; } }
    public void BringToFront() { zOrder = ++topZ; }
    public void SendToBack() { zOrder = --bottomZ; }

    public float Opacity { get { return opacity; } set { opacity = value; } }

    // Position of the control's centre relative to its parent's, in pixels (y up).
    public Vector3 Position
    {
        get { return transform.localPosition / PixelsToUnits; }
        set { transform.localPosition = value * PixelsToUnits; }
    }
    public Vector2 Size { get { return size; } set { size = value; } }
    public float Width { get { return size.x; } set { size.x = value; } }
    public float Height { get { return size.y; } set { size.y = value; } }

    public Bounds GetBounds() { return new Bounds(transform.position, new Vector3(size.x, size.y, 0) * PixelsToUnits); }

    internal void RaiseClick(dfMouseEventArgs args) { if (Click != null) Click(this, args); }

    // Every control of the scene that is shown, in scene order (for the example's screen dump).
    public static dfControl[] AllVisible()
    {
        return EngineLoop.SceneObjects().SelectMany(g => g.GetComponents<dfControl>()).Where(c => c.IsVisible).ToArray();
    }

    // The shown control of that name, or of that path of GameObject names ("panel/button") when names repeat.
    public static dfControl FindVisible(string nameOrPath)
    {
        string[] path = nameOrPath.Split('/');
        foreach (dfControl c in AllVisible())
        {
            Transform t = c.transform;
            bool ok = true;
            for (int i = path.Length - 1; i >= 0 && ok; i--, t = t.parent) ok = t != null && t.name == path[i];
            if (ok) return c;
        }
        return null;
    }
}

public class dfPanel : dfControl
{
    [SerializeField] protected string backgroundSprite;
    public string BackgroundSprite { get { return backgroundSprite; } set { backgroundSprite = value; } }
}

public class dfScrollPanel : dfControl
{
    [SerializeField] protected Vector2 scrollPosition;
    public Vector2 ScrollPosition { get { return scrollPosition; } set { scrollPosition = value; } }
}

// The controls with a text; each is its own type: GetComponent<dfLabel>() does not find a button or a textbox.
public abstract class dfTextControl : dfControl
{
    [SerializeField] protected string text = "";
    public string Text { get { return text; } set { text = value; } }
}

public class dfLabel : dfTextControl { }
public class dfRichTextLabel : dfTextControl { }
public class dfTextbox : dfTextControl { }

public class dfButton : dfTextControl
{
    [SerializeField] protected string backgroundSprite;
    public string BackgroundSprite { get { return backgroundSprite; } set { backgroundSprite = value; } }
    public Color32 TextColor = new Color32(255, 255, 255, 255), HoverTextColor, PressedTextColor, FocusTextColor;
    public Color32 NormalBackgroundColor = new Color32(255, 255, 255, 255), HoverBackgroundColor, PressedBackgroundColor, FocusBackgroundColor;
}

public class dfSprite : dfControl
{
    [SerializeField] protected string spriteName;
    [SerializeField] protected float fillAmount = 1f;
    public string SpriteName { get { return spriteName; } set { spriteName = value; } }
    public float FillAmount { get { return fillAmount; } set { fillAmount = Mathf.Clamp01(value); } }
}

public class dfCheckbox : dfControl
{
    [SerializeField] protected bool isChecked;
    public bool IsChecked
    {
        get { return isChecked; }
        set
        {
            if (isChecked == value) return;
            isChecked = value;
            ReflectionExtensions.Signal(gameObject, "OnCheckChanged", this, value);
        }
    }
    // A click on the checkbox (or on a control inside it) toggles it.
    void OnClick(dfControl control, dfMouseEventArgs args) { IsChecked = !isChecked; }
}
