// Stand-in for 2D Toolkit (tk2d), the 2D renderer: components that hold what it would draw.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
    public string font;

    public void SetText(string text, bool commit)
    {
        this.text = text;
    }
}

public class tk2dClippedSprite : MonoBehaviour
{
    public Vector2 clipTopRight;
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}
