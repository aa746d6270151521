using UnityEngine;

public class UISelectMoto : MonoBehaviour
{
    public static UISelectMoto instance;

    public UIButton btNext;

    public void show()
    {
        transform.parent = UIControlInMainMenu.instance.transform;
    }

    public void hide()
    {
        Destroy(gameObject);
    }

    public void enableControl()
    {
        btNext.isEnabled = true;
    }

    public void disableControl()
    {
        btNext.isEnabled = false;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
