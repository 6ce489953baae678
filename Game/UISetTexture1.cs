/*
 * Shows mainTexture on the UITexture of textureReceiver and scales that receiver to the chosen
 * icon size. Update compares against the ex copies to react to inspector changes, and SetTexture
 * applies a new texture at once.
 */
using UnityEngine;

public class UISetTexture1 : MonoBehaviour
{
    public GameObject textureReceiver;
    public Texture mainTexture;

    public IconSize iconSize;
    private IconSize exSize;
    private Texture exTexture;

    private UITexture t;

    public enum IconSize
    {
        AutoDetect,

        _16x16,
        _32x32,
        _48x48,
        _64x64
    }

    public void SetTexture(Texture texture)
    {
        mainTexture = texture;

        Go();
        Rescale();
    }

    void Update()
    {
        if (exSize != iconSize)
        {
            exSize = iconSize;
            Rescale();
        }

        if (mainTexture != exTexture)
        {
            exTexture = mainTexture;
            Go();
            Rescale();
        }
    }

    private void Go()
    {
        if (t == null)
        {
            // The UITexture is looked up once and cached; nothing is shown while none is found.
            t = textureReceiver.GetComponent<UITexture>();
        }

        if (t == null) return;

        t.mainTexture = mainTexture;
    }

    private void Rescale()
    {
        float size = 1.0f;

        switch (iconSize)
        {
            // AutoDetect uses the texture width for both axes: a 48-pixel-wide texture gives scale
            // (48, 48, 1).
            case IconSize.AutoDetect: size = mainTexture.width; break;
            case IconSize._16x16: size = 16; break;
            case IconSize._32x32: size = 32; break;
            case IconSize._48x48: size = 48; break;
            case IconSize._64x64: size = 64; break;
        }

        textureReceiver.transform.localScale = new Vector3(size, size, 1);
    }
}
