public class UIGold : UIStore
{
    public static UIGold instance;

    void Awake()
    {
        instance = this;
        registerButtons(0);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
