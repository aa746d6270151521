/*
 * Modal dialog for the main menu with three layouts: Yes/No for not enough gold, Yes/No for not
 * enough money, and an OK-only reward message. The layout and the button actions come from flags
 * on UIControlInMainMenu, checked in the order gold, money, reward, so the first flag that is set
 * wins. show reparents the dialog under the menu root and picks the layout. Each handler clears
 * its flag and isShowPopWindow and re-enables the shared top bar when it exists, and hide destroys
 * the window.
 */
using UnityEngine;

public class UIPopWindow : MonoBehaviour
{
    public static UIPopWindow instance;

    public UIButton btYes;

    public UIButton btNo;

    public UILabel description;

    public UIButton btOK;

    public GameObject title;

    public GameObject iconCoin;

    public GameObject iconMoney;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(this.btYes.gameObject).onClick = yes;
        UIEventListener.Get(this.btNo.gameObject).onClick = no;

        UIEventListener.Get(this.btOK.gameObject).onClick = ok;
    }

    /// <summary>
    /// Setting transform.parent keeps world scale, which changes local scales; this resets the
    /// whole subtree to a scale of 1 under the new parent.
    /// </summary>
    void normaliseScale()
    {
        Transform[] nodes = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < nodes.Length; ++i)
        {
            nodes[i].localScale = Vector3.one;
        }
    }

    void yes(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);

        // Yes opens the store page that matches the shortage, then closes the dialog and gives
        // control back to the top bar.
        if (UIControlInMainMenu.instance.isShowGoldNotEnoughPop)
        {
            MainMenuGameControl.instance.showGold();
            UIControlInMainMenu.instance.isShowGoldNotEnoughPop = false;
            UIControlInMainMenu.instance.isShowPopWindow = false;
            if (UIPublic.instance != null)
            {
                UIPublic.instance.enableControl();
            }

            hide();
        }
        else if (UIControlInMainMenu.instance.isShowMoneyNotEnoughPop)
        {
            MainMenuGameControl.instance.showMoney();
            UIControlInMainMenu.instance.isShowMoneyNotEnoughPop = false;
            UIControlInMainMenu.instance.isShowPopWindow = false;
            if (UIPublic.instance != null)
            {
                UIPublic.instance.enableControl();
            }

            hide();
        }
    }

    void ok(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);

        // OK acts only for the reward message: it closes the window through the menu controller
        // and refreshes the money and gold shown on the top bar.
        if (UIControlInMainMenu.instance.isShowVideoReward)
        {
            UIControlInMainMenu.instance.isShowVideoReward = false;
            UIControlInMainMenu.instance.isShowPopWindow = false;

            MainMenuGameControl.instance.hidePopWindow();

            if (UIPublic.instance != null)
            {
                UIPublic.instance.enableControl();
                UIPublic.instance.refreshMoneyAndGold();
            }

            // Only the first open screen among money, gold and bike select gets its controls back.
            if (UIMoney.instance != null)
            {
                UIMoney.instance.enableControl();
            }
            else if (UIGold.instance != null)
            {
                UIGold.instance.enableControl();
            }
            else if (UISelectMoto.instance != null)
            {
                UISelectMoto.instance.enableControl();
            }
        }
    }

    void no(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        // No closes the dialog and re-enters the current game state through setState, re-enabling
        // bike select if that screen exists.
        if (UIControlInMainMenu.instance.isShowGoldNotEnoughPop)
        {
            UIControlInMainMenu.instance.isShowGoldNotEnoughPop = false;
            UIControlInMainMenu.instance.isShowPopWindow = false;
            MainMenuGameControl.instance.hidePopWindow();

            if (UIPublic.instance != null)
            {
                UIPublic.instance.enableControl();
            }

            if (UISelectMoto.instance != null)
            {
                UISelectMoto.instance.enableControl();
            }

            MainMenuGameControl.instance.setState(GlobalData.gameState, false);
        }
        else if (UIControlInMainMenu.instance.isShowMoneyNotEnoughPop)
        {
            UIControlInMainMenu.instance.isShowMoneyNotEnoughPop = false;
            UIControlInMainMenu.instance.isShowPopWindow = false;
            MainMenuGameControl.instance.hidePopWindow();

            if (UIPublic.instance != null)
            {
                UIPublic.instance.enableControl();
            }

            if (UISelectMoto.instance != null)
            {
                UISelectMoto.instance.enableControl();
            }

            MainMenuGameControl.instance.setState(GlobalData.gameState, false);
        }
    }

    public void show()
    {
        // Must be called before showUI can take effect in its final place, since it moves the
        // window under the menu root first.
        transform.parent = UIControlInMainMenu.instance.transform;
        normaliseScale();
        showUI();
    }

    public void showUI()
    {
        // Each branch sets the icons and switches between the Yes/No pair and OK; if no flag is
        // set, nothing changes.
        if (UIControlInMainMenu.instance.isShowGoldNotEnoughPop)
        {
            title.SetActiveRecursively(false);
            description.text = "Gold not enough,\nsure to buy?";
            iconCoin.SetActiveRecursively(true);
            iconMoney.SetActiveRecursively(false);
            btYes.gameObject.SetActiveRecursively(true);
            btNo.gameObject.SetActiveRecursively(true);
            btOK.gameObject.SetActiveRecursively(false);
        }
        else if (UIControlInMainMenu.instance.isShowMoneyNotEnoughPop)
        {
            title.SetActiveRecursively(false);
            description.text = "Money not enough,\nsure to buy?";
            iconCoin.SetActiveRecursively(false);
            iconMoney.SetActiveRecursively(true);
            btYes.gameObject.SetActiveRecursively(true);
            btNo.gameObject.SetActiveRecursively(true);
            btOK.gameObject.SetActiveRecursively(false);
        }
        else if (UIControlInMainMenu.instance.isShowVideoReward)
        {
            title.SetActiveRecursively(true);
            // The reward text depends on which screen is open: money gives "100", gold gives "1".
            if (UIMoney.instance != null)
            {
                description.text = "You get money 100!";
                iconCoin.SetActiveRecursively(false);
                iconMoney.SetActiveRecursively(true);
            }
            else if (UIGold.instance != null)
            {
                description.text = "You get gold 1!";
                iconCoin.SetActiveRecursively(true);
                iconMoney.SetActiveRecursively(false);
            }
            else if (UISelectMoto.instance != null)
            {
                // On bike select, a rewardVideoCount up to 6 gives gold and higher counts give
                // money.
                if (GameData.rewardVideoCount <= 6)
                {
                    description.text = "You get gold 1!";
                    iconCoin.SetActiveRecursively(true);
                    iconMoney.SetActiveRecursively(false);
                }
                else
                {
                    description.text = "You get money 100!";
                    iconCoin.SetActiveRecursively(false);
                    iconMoney.SetActiveRecursively(true);
                }
            }

            btYes.gameObject.SetActiveRecursively(false);
            btNo.gameObject.SetActiveRecursively(false);
            btOK.gameObject.SetActiveRecursively(true);
        }
    }

    public void hide()
    {
        // Destroying the object runs OnDestroy, which clears instance.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }
}
