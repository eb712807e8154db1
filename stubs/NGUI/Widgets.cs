// Stand-in for NGUI's widgets (UIPanel, UILabel, UISprite, UITexture, UIProgressBar, UISlider): plain values for running the game's scripts outside Unity.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UISlider : UIProgressBar
{
}
