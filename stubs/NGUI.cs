// Stands in for the NGUI widgets src/ touches: plain components holding the sprite or text they
// would draw. Nothing is rendered.
using UnityEngine;

public class UI2DSprite : MonoBehaviour
{
    [SerializeField] Sprite mSprite;
    public Sprite sprite2D { get => mSprite; set => mSprite = value; }
}

public class UIButton : MonoBehaviour
{
    [SerializeField] Sprite mNormalSprite2D;
    public Sprite normalSprite2D { get => mNormalSprite2D; set => mNormalSprite2D = value; }
}

public class UILabel : MonoBehaviour
{
    [SerializeField] string mText = "";
    public string text { get => mText; set => mText = value ?? ""; }
}
