// Stand-in for the NGUI UI kit (global namespace, as NGUI has it): the widgets the game reads and sets,
// UIEventListener, and UICamera's part of sending a click, press or drag to a widget; a disabled button
// gets nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public float alpha = 1f;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIRoot : MonoBehaviour { }

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    public static UIEventListener Get(GameObject go) =>
        go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

    void OnClick() => onClick?.Invoke(gameObject);
    void OnPress(bool isPressed) => onPress?.Invoke(gameObject, isPressed);
    void OnDrag(Vector2 delta) => onDrag?.Invoke(gameObject, delta);
}

// The touch input: what NGUI's camera sends to the widget under a finger.
public static class UICamera
{
    static bool Reaches(GameObject go)
    {
        var button = go.GetComponent<UIButton>();
        return go.activeInHierarchy && (button == null || button.isEnabled);
    }

    public static void Click(GameObject go)
    {
        if (!Reaches(go)) return;
        go.SendMessage("OnPress", true);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
    }

    public static void Press(GameObject go, bool isPressed)
    {
        if (Reaches(go)) go.SendMessage("OnPress", isPressed);
    }

    public static void Drag(GameObject go, Vector2 delta)
    {
        if (Reaches(go)) go.SendMessage("OnDrag", delta);
    }
}
