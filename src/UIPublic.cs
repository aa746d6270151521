/*
 * Shared top bar of the main menu, with back, achievement, gold and money buttons, a state icon
 * and the player's money and gold. show places it under the menu root, picks the icon from
 * UIControlInMainMenu's overlay flags or the global game state, lights the achievement hint when
 * any reward can be claimed, and fills in the balances. back first closes whichever store or
 * achievement overlay is open and otherwise steps back through the screens. Other windows call
 * enableControl, disableControl and refreshMoneyAndGold on the shared instance.
 */
using UnityEngine;

public class UIPublic : MonoBehaviour
{
    public UIButton btAchievement;

    public UIButton btBack;

    public UIButton btGold;

    public UIButton btMoney;

    public GameObject uiStateIcon;

    public GameObject careerIcon;

    public GameObject quickGameIcon;

    public GameObject selectMotoIcon; 

    public GameObject storeIcon; 
       
    public GameObject achievementIcon; 

    public UILabel moneyValue;

    public UILabel goldValue; 

    public static UIPublic instance;

    public GameObject achievementHint;

    public GameObject moneyplus;

    public GameObject goldplus;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(this.btAchievement.gameObject).onClick = achievement;
        UIEventListener.Get(this.btBack.gameObject).onClick = back;
        UIEventListener.Get(this.btGold.gameObject).onClick = buyGold;
        UIEventListener.Get(this.btMoney.gameObject).onClick = buyMoney;
    }

    void normaliseScale()
    {
        // Resets every local scale to 1 after reparenting, because Unity keeps world scale when
        // the parent changes.
        Transform[] nodes = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < nodes.Length; ++i)
        {
            nodes[i].localScale = Vector3.one;
        }
    }


    #region callback
    void buyGold(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        MainMenuGameControl.instance.showGold();
    }

    void buyMoney(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        MainMenuGameControl.instance.showMoney();
    }

    void achievement(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);

        MainMenuGameControl.instance.showAchievement();
    }

    void back(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);

        // Overlays are closed before screens: gold, money and then achievements return to the
        // current state. Otherwise QuickStart and CareerUI go to HomePage and SelectMoto goes to
        // CareerUI; any other state does nothing.
        if (UIControlInMainMenu.instance.isShowGold)
        {
            MainMenuGameControl.instance.setState(GlobalData.gameState,false);
            UIControlInMainMenu.instance.isShowGold = false;
        }
        else if (UIControlInMainMenu.instance.isShowMoney)
        {
            MainMenuGameControl.instance.setState(GlobalData.gameState, false);
            UIControlInMainMenu.instance.isShowMoney = false;
        }
        else if (UIControlInMainMenu.instance.isShowAchievement)
        {
            MainMenuGameControl.instance.setState(GlobalData.gameState, false);
            UIControlInMainMenu.instance.isShowAchievement = false;
        }
        else if (GlobalData.gameState == GameState.QuickStart)
        {
            MainMenuGameControl.instance.setState(GameState.HomePage);            
        }
        else if (GlobalData.gameState == GameState.CareerUI)
        {
            MainMenuGameControl.instance.setState(GameState.HomePage);            
        }
        else if (GlobalData.gameState == GameState.SelectMoto)
        {
            MainMenuGameControl.instance.setState(GameState.CareerUI);            
        }        
    }
    #endregion
    
    public void show()
    {
        transform.parent = UIControlInMainMenu.instance.transform;
        normaliseScale();
        // Activating the whole hierarchy also turns on the plus markers, so they are switched off
        // again at the end.
        gameObject.SetActiveRecursively(true);
        showIcon();
        showAchievementHint();
        refreshMoneyAndGold();
        moneyplus.SetActive(false);
        goldplus.SetActive(false);
    }

    public void refreshMoneyAndGold()
    {
        moneyValue.text = GameData.currentMoney + "";
        goldValue.text = GameData.currentGold + "";
    }

    public void hide()
    {        
        Destroy(gameObject);
    }

    public void disableControl()
    {
        btAchievement.isEnabled = false;
        btBack.isEnabled = false;
        btGold.isEnabled = false;
        btMoney.isEnabled = false;
    }

    public void showAchievementHint()
    {
        achievementHint.gameObject.SetActiveRecursively(false);
        // Scans the first 8 achievements and stops at the first claimable one. For example, next
        // index 1 with num 3 and can-get index 1 shows the hint; with can-get 0 it does not.
        for (int i = 0; i < 8; i++)
        {
            if (GameData.nextAchievementGetIndex[i] < AchievementData.achievementItems[i].num && GameData.canGetAchievementIndex[i] >= GameData.nextAchievementGetIndex[i])
            {
                achievementHint.gameObject.SetActiveRecursively(true);
                break;
            }
        }
    }

    public void enableControl()
    {
        btAchievement.isEnabled = true;
        btBack.isEnabled = true;
        btGold.isEnabled = true;
        btMoney.isEnabled = true;
    }

    void showIcon()
    {
        // Turns off every child icon, then turns the container back on by itself, so at most one
        // icon below ends up visible.
        uiStateIcon.gameObject.SetActiveRecursively(false);
        uiStateIcon.gameObject.SetActive(true);

        if (UIControlInMainMenu.instance.isShowGold || UIControlInMainMenu.instance.isShowMoney)
        {
            storeIcon.SetActiveRecursively(true);
        }
        else if (UIControlInMainMenu.instance.isShowAchievement)
        {
            achievementIcon.SetActiveRecursively(true);
        }
        else
        {
            switch (GlobalData.gameState)
            {
                case GameState.CareerUI:
                    careerIcon.SetActiveRecursively(true);
                    break;

                case GameState.QuickStart:
                    quickGameIcon.SetActiveRecursively(true);
                    break;

                case GameState.SelectMoto:
                    selectMotoIcon.SetActiveRecursively(true);
                    break;
            }
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
