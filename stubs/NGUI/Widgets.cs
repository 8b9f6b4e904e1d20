// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite, UITexture): plain holders of
// the values the game sets; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _width = 100;
    [SerializeField] private int _height = 100;
    [SerializeField] private int _depth;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public int width
    {
        get { return _width; }
        // Any value is kept here. NGUI raises a width below the widget's minimum width to that
        // minimum.
        set { _width = value; }
    }

    public int height
    {
        get { return _height; }
        set { _height = value; }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] private string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }
}

public class UISprite : UIWidget
{
}

public class UI2DSprite : UIWidget
{
    [SerializeField] private Sprite _sprite;

    public Sprite sprite2D
    {
        get { return _sprite; }
        set { _sprite = value; }
    }
}

public class UITexture : UIWidget
{
}
