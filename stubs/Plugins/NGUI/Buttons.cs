// Stand-in for NGUI's click scripts: a click arrives as SendMessage("OnClick") on the button object and is passed on.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    // Clicks before this realtimeSinceStartup are ignored.
    public static float _OnClickEnabledTime;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnClick()
    {
        if (Time.realtimeSinceStartup < _OnClickEnabledTime) return;
        if (onClick != null) onClick(gameObject);
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        GameObject go = target != null ? target : gameObject;
        if (!string.IsNullOrEmpty(functionName)) go.SendMessage(functionName, gameObject);
    }
}

public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick()
    {
        if (target != null) target.SetActive(state);
    }
}
