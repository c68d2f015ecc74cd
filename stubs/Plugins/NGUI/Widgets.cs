// Stand-in for NGUI's widgets: labels, sprites, panels and bars hold their state (text, sprite name, colour, value) for the host to show; bounds come from each widget's width x height.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
    public static bool _isRuntime;
    public static void SetCurrentLabelLanguage(SystemLanguage lang) { }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

/// <summary>
/// Empty here; NGUI's UIPanel also holds alpha, depth and clipping for its widgets.
/// </summary>
public class UIPanel : MonoBehaviour { }

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public static class NGUIMath
{
    // Bounds of the active widgets under t (t included), in t's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform t) { return Calculate(t, true); }

    // The same in world space.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform t) { return Calculate(t, false); }

    static Bounds Calculate(Transform t, bool relative)
    {
        UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
        Vector3 o = t.position, s = t.lossyScale;
        float[] min = { float.MaxValue, float.MaxValue, float.MaxValue };
        float[] max = { float.MinValue, float.MinValue, float.MinValue };
        foreach (UIWidget w in widgets)
        {
            Vector3 p = w.transform.position, ls = w.transform.lossyScale;
            // Each widget is centred on its transform here; NGUI places the rectangle by the
            // widget's pivot.
            float hx = w.width * 0.5f * ls.x, hy = w.height * 0.5f * ls.y;
            float[] xs = { p.x - hx, p.x + hx }, ys = { p.y - hy, p.y + hy };
            foreach (float x in xs)
                foreach (float y in ys)
                {
                    float[] c = { x, y, p.z };
                    if (relative)
                    {
                        c[0] = Local(c[0], o.x, s.x);
                        c[1] = Local(c[1], o.y, s.y);
                        c[2] = Local(c[2], o.z, s.z);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        if (c[i] < min[i]) min[i] = c[i];
                        if (c[i] > max[i]) max[i] = c[i];
                    }
                }
        }
        return new Bounds(new Vector3((min[0] + max[0]) * 0.5f, (min[1] + max[1]) * 0.5f, (min[2] + max[2]) * 0.5f),
                          new Vector3(max[0] - min[0], max[1] - min[1], max[2] - min[2]));
    }

    static float Local(float v, float origin, float scale) { return scale == 0f ? 0f : (v - origin) / scale; }
}
