using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static AndroidActivity Android => AndroidJavaClass.currentActivity;
    static UIControlInMainMenu UI => UIControlInMainMenu.instance;
    static MainMenuGameControl Menu => MainMenuGameControl.instance;
    static GameObject PlatformObject => GameObject.Find("Platform");

    public MenuTests()
    {
        File.Delete(PlayerPrefs.path);
        Scenes.Start();
        Host.Run(0.3f);
    }

    static void Click(Component widget)
    {
        UICamera.Click(widget.gameObject);
        Host.Step();
    }

    static void State(GameState state)
    {
        Menu.setState(state);
        Host.Step();
    }

    static void Buy(string sku)
    {
        PlatformObject.SendMessage("onPurcaseSuccess", sku);
        Host.Step();
    }

    static void Pop(bool gold)
    {
        UI.isShowGoldNotEnoughPop = gold;
        UI.isShowMoneyNotEnoughPop = !gold;
        UI.isShowPopWindow = true;
        UIPublic.instance.disableControl();
        UISelectMoto.instance.disableControl();
        Menu.showPopWindow();
        Host.Step();
    }

    static void AssertIcon(GameObject shown)
    {
        var top = UIPublic.instance;
        foreach (var icon in new[] { top.careerIcon, top.quickGameIcon, top.selectMotoIcon, top.storeIcon, top.achievementIcon })
            Assert.Equal(icon == shown, icon.activeInHierarchy);
    }

    [Fact]
    public void StartConnectsAndReachesMainMenu()
    {
        Scenes.Start();
        Host.Step();
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.False(Android.billingCreated);
        Assert.True(Android.fakeLoadingShown);

        Host.Run(0.2f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(Platform.hasWaitFakeLoadingOver);
        Assert.True(Android.billingCreated);
        Assert.False(Android.fakeLoadingShown);
        Assert.True(Loading.hasGet100);
        Assert.NotNull(PlatformObject.GetComponent<Loading>());
        Assert.Equal(GameState.HomePage, GlobalData.gameState);
        Assert.Null(UIPublic.instance);
    }
}
