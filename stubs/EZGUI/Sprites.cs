// Stand-in for EZGUI's sprites and text (SpriteRoot, Sprite, PackedSprite, SimpleSprite, SpriteText): they keep size, texture and text; nothing is drawn.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
    public float width;
    public float height;

    Texture2D mTexture;

    public void SetTexture(Texture2D tex)
    {
        mTexture = tex;
    }

    public Texture2D GetTexture()
    {
        return mTexture;
    }
}

public class Sprite : SpriteRoot
{
}

public class PackedSprite : SpriteRoot
{
}

public class SimpleSprite : SpriteRoot
{
}

public class SpriteText : MonoBehaviour
{
    public string Text = string.Empty;
}
