using UnityEngine;

public class UIControlInMainMenu : MonoBehaviour
{
    public static UIControlInMainMenu instance;

    [HideInInspector]
    public bool isShowGold;
    [HideInInspector]
    public bool isShowMoney;
    [HideInInspector]
    public bool isShowAchievement;
    [HideInInspector]
    public bool isShowPopWindow;
    [HideInInspector]
    public bool isShowGoldNotEnoughPop;
    [HideInInspector]
    public bool isShowMoneyNotEnoughPop;
    [HideInInspector]
    public bool isShowVideoReward;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
