using UnityEngine;

public class MainMenuGameControl : MonoBehaviour
{
    public static MainMenuGameControl instance;

    public UIRoot thisRoot;

    public void setState(GameState state, bool isNewState = true)
    {
    }

    public void showGold()
    {
    }

    public void showMoney()
    {
    }

    public void showAchievement()
    {
    }

    public void showPopWindow()
    {
    }

    public void hidePopWindow()
    {
    }

    public void hideSale()
    {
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
