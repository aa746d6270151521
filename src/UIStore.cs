using System;
using UnityEngine;

public class UIStore : MonoBehaviour
{
    public UIButton[] btBuy = new UIButton[6];

    int firstGoodsID;

    protected void registerButtons(int firstID)
    {
        firstGoodsID = firstID;
        foreach (UIButton bt in btBuy)
        {
            UIEventListener.Get(bt.gameObject).onClick = buy;
        }
    }

    void buy(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        Platform.callBilling(firstGoodsID + Array.IndexOf(btBuy, obj.GetComponent<UIButton>()));
    }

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
        setControl(true);
    }

    public void disableControl()
    {
        setControl(false);
    }

    void setControl(bool isEnabled)
    {
        foreach (UIButton bt in btBuy)
        {
            bt.isEnabled = isEnabled;
        }
    }
}
