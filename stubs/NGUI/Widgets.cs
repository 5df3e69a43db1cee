// Stand-in for NGUI's widgets (UIWidget, UISprite, UISlicedSprite, UILabel, UITexture, UIAtlas, UIFont): they keep what the game sets and hand it back; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;

    // There is no art here, so the widget keeps its size.
    public void MakePixelPerfect()
    {
    }

    // Nothing is cached per parent here, so there is nothing to recalculate.
    public void ParentHasChanged()
    {
    }
}

public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Filled,
    }

    public enum FillDirection
    {
        Radial360,
    }

    public UIAtlas atlas;
    public string spriteName;
    public Type type;
    public FillDirection fillDirection;
    public bool invert;
    public float fillAmount = 1f;
}

public class UISlicedSprite : UISprite
{
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public UIFont font;

    // Size of the printed text in character cells: the longest line's length by the number of lines.
    // There is no font data here to measure glyphs.
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(text))
                return Vector2.zero;
            string[] lines = text.Split('\n');
            int longest = 0;
            for (int i = 0; i < lines.Length; ++i)
            {
                if (lines[i].Length > longest)
                    longest = lines[i].Length;
            }
            return new Vector2(longest, lines.Length);
        }
    }

    // Takes over the other label's text, font, colour and depth.
    public void Copy(UILabel other)
    {
        text = other.text;
        font = other.font;
        color = other.color;
        depth = other.depth;
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
}

public class UIFont : MonoBehaviour
{
}
