public class UIMoney : UIStore
{
    public static UIMoney instance;

    void Awake()
    {
        instance = this;
        registerButtons(6);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
