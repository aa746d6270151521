/*
 * Switches the main-menu screens. setState closes the overlays and, for a new state, the
 * quick-start and moto-select screens. It then shows or hides the shared top bar and instantiates
 * the state's screen from the templates it holds. Gold, money and achievement overlays show one at
 * a time, flagged on UIControlInMainMenu. Open screens are found through their static instance
 * fields and closed by a "hide" message.
 */
using UnityEngine;

public class MainMenuGameControl : MonoBehaviour
{
    public static MainMenuGameControl instance;

    public UIRoot thisRoot;

    public UIPublic uiPublic;

    public UIQuickStart uiQuickStart;

    public UISelectMoto uiSelectMoto;

    public UIGold uiGold;

    public UIMoney uiMoney;

    public UIPopWindow uiPopWindow;

    public GameObject sale;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        setState(GameState.HomePage);
    }

    void Update()
    {
        // Checked every frame: the sale shows only while it is unbought and Platform reports time
        // left.
        sale.SetActive(!GameData.hasBuySale && Platform.getRemainLimitedTime() > 0);
    }

    // isNewState false returns to the current state: its screens stay and get their controls back.
    public void setState(GameState state, bool isNewState = true)
    {
        // Overlays close on every call, even when returning to the current state.
        hideOver();
        if (isNewState)
        {
            hide(UIQuickStart.instance);
            hide(UISelectMoto.instance);
        }
        else if (UISelectMoto.instance != null)
        {
            UISelectMoto.instance.enableControl();
        }

        GlobalData.gameState = state;
        // The home page has no top bar; every other state shows it, creating it from the template
        // when absent.
        if (state == GameState.HomePage)
        {
            hide(UIPublic.instance);
        }
        else
        {
            showPublic();
        }

        // Only a new QuickStart or SelectMoto state creates a screen, and each call makes a fresh
        // copy.
        if (isNewState && state == GameState.QuickStart)
        {
            Instantiate(uiQuickStart).show();
        }
        else if (isNewState && state == GameState.SelectMoto)
        {
            Instantiate(uiSelectMoto).show();
        }
    }

    public void showGold()
    {
        showOver(uiGold);
        UIControlInMainMenu.instance.isShowGold = true;
        showPublic();
    }

    public void showMoney()
    {
        showOver(uiMoney);
        UIControlInMainMenu.instance.isShowMoney = true;
        showPublic();
    }

    public void showAchievement()
    {
        // Achievements open no store screen here, only the flag.
        showOver(null);
        UIControlInMainMenu.instance.isShowAchievement = true;
        showPublic();
    }

    public void showPopWindow()
    {
        Instantiate(uiPopWindow).show();
    }

    public void hidePopWindow()
    {
        UIPopWindow.instance.hide();
    }

    public void hideSale()
    {
        sale.SetActive(false);
    }

    void showOver(UIStore store)
    {
        // Any open overlay closes first, so at most one store is shown.
        hideOver();
        if (store != null)
        {
            Instantiate(store).show();
        }
    }

    void hideOver()
    {
        UIControlInMainMenu ui = UIControlInMainMenu.instance;
        ui.isShowGold = false;
        ui.isShowMoney = false;
        ui.isShowAchievement = false;
        hide(UIGold.instance);
        hide(UIMoney.instance);
    }

    void showPublic()
    {
        if (UIPublic.instance == null)
        {
            Instantiate(uiPublic);
        }

        UIPublic.instance.show();
    }

    static void hide(Component screen)
    {
        // Screens that are not open have a null instance and are skipped.
        if (screen != null)
        {
            screen.SendMessage("hide");
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
