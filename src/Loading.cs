/*
 * Runs the boot scene. Start initialises Platform and reads saved data, then after
 * Platform.lanuchWaitTime it creates billing and loads the main menu. hasGet100 is true while no
 * level load is in progress. On pause the app sets a notification through Platform, and on resume
 * it cancels them all.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public static bool hasGet100 = false;

    void Start()
    {
        Platform.init();
        GameData.readData();
        Invoke("onFakeLoadingOver", Platform.lanuchWaitTime);
    }

    void onFakeLoadingOver()
    {
        Platform.hasWaitFakeLoadingOver = true;
        Platform.createBilling();
        Platform.disableFakeLoading();
        loadLevel("MainMenu");
    }

    void Update()
    {
        hasGet100 = !Application.isLoadingLevel;
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Platform.setNotification(1, !Platform.canShowDailyBonus(), 24 * 60 * 60, Platform.notification[0], Platform.notification[1]);
        }
        else
        {
            Platform.cancleAllNotification();
        }
    }

    public static void loadLevel(string name)
    {
        // Cleared first, so it reads false until the next Update sees the load finished.
        hasGet100 = false;
        Application.LoadLevel(name);
    }
}
