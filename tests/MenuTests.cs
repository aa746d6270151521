/*
 * Drives the main menu with simulated NGUI touches and direct calls on the menu controller, then
 * checks game state, widget flags and the calls recorded on the Android activity object. Each test
 * gets a fresh instance, so the constructor first wipes the prefs file and boots the game. Helpers
 * perform one action and then take one Host.Step, so the game has reacted before anything is
 * asserted. Several tests call Scenes.Start again to restart the game and check which values come
 * back from the prefs file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static AndroidActivity Android => AndroidJavaClass.currentActivity;
    static UIControlInMainMenu UI => UIControlInMainMenu.instance;
    static MainMenuGameControl Menu => MainMenuGameControl.instance;
    /// <summary>
    /// Found by name on every read, so it gives the current object even after a restart.
    /// </summary>
    static GameObject PlatformObject => GameObject.Find("Platform");

    /// <summary>
    /// Deleting the prefs file first means start-up loads no saved values. After 0.3 seconds the
    /// game has reached MainMenu, as the start-up test shows. Tutorials 3 and 7 are marked passed
    /// only after start-up, because start-up loads hasPassTutorial from the prefs and would
    /// overwrite them.
    /// </summary>
    public MenuTests()
    {
        File.Delete(PlayerPrefs.path);
        Scenes.Start();
        Host.Run(0.3f);
        GameData.hasPassTutorial[3] = GameData.hasPassTutorial[7] = true;
    }

    /// <summary>
    /// Goes through UICamera.Click, so an inactive widget or a disabled UIButton receives nothing,
    /// and a click on it changes no state.
    /// </summary>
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

    /// <summary>
    /// Delivers the purchase result by SendMessage to the Platform object, then steps.
    /// </summary>
    static void Buy(string sku)
    {
        PlatformObject.SendMessage("onPurcaseSuccess", sku);
        Host.Step();
    }

    /// <summary>
    /// Sets exactly one of the gold and money flags before showing the pop, and disables the top
    /// bar and SelectMoto controls as the game does. The tests then check that Yes, No or OK
    /// enables those controls again.
    /// </summary>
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

    /// <summary>
    /// Exactly the given icon among the five top-bar icons must be active. Passing null would
    /// require all five to be hidden.
    /// </summary>
    static void AssertIcon(GameObject shown)
    {
        var top = UIPublic.instance;
        foreach (var icon in new[] { top.careerIcon, top.quickGameIcon, top.selectMotoIcon, top.storeIcon, top.achievementIcon })
            Assert.Equal(icon == shown, icon.activeInHierarchy);
    }

    /// <summary>
    /// Starts again on top of the constructor's run, so the checks begin in Loading. After one step
    /// billing is not yet created and the fake loading is showing; 0.2 seconds later MainMenu is
    /// loaded in HomePage with no top bar.
    /// </summary>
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

    [Fact]
    public void TopBarShowsMoneyGoldStateIconAndAchievementHint()
    {
        GameData.currentMoney = 1200;
        GameData.currentGold = 7;
        State(GameState.QuickStart);
        var top = UIPublic.instance;
        Assert.Equal("1200", top.moneyValue.text);
        Assert.Equal("7", top.goldValue.text);
        Assert.False(top.moneyplus.active);
        AssertIcon(top.quickGameIcon);
        Assert.False(top.achievementHint.active);

        // UIPlay raises the top-speed achievement (index 1, four steps) during a race.
        var hint = new[] { (0, 0, true), (0, 1, false), (3, 3, true), (3, 4, false) };
        // In these four cases the hint is on when the two values are equal, for example (0, 0) and
        // (3, 3). It is off when the next index is one past the achievable index, for example (0,
        // 1) and (3, 4). CareerUI is set each time so the top bar reads the values again.
        foreach (var (canGet, next, shown) in hint)
        {
            GameData.canGetAchievementIndex[1] = canGet;
            GameData.nextAchievementGetIndex[1] = next;
            State(GameState.CareerUI);
            Assert.Equal(shown, top.achievementHint.active);
        }
        AssertIcon(top.careerIcon);
    }

    [Fact]
    public void BackLeavesEachStateAndStore()
    {
        // Back goes up one level at a time: SelectMoto to CareerUI, then to HomePage, where the
        // top bar is removed.
        State(GameState.SelectMoto);
        AssertIcon(UIPublic.instance.selectMotoIcon);
        Assert.NotNull(UISelectMoto.instance);
        Click(UIPublic.instance.btBack);
        Assert.Equal(GameState.CareerUI, GlobalData.gameState);
        Assert.Null(UISelectMoto.instance);
        Click(UIPublic.instance.btBack);
        Assert.Equal(GameState.HomePage, GlobalData.gameState);
        Assert.Null(UIPublic.instance);

        State(GameState.QuickStart);
        var quick = UIQuickStart.instance;
        // Back from a store opened over QuickStart closes only the store and keeps the same
        // UIQuickStart instance and its icon.
        Click(UIPublic.instance.btMoney);
        Click(UIPublic.instance.btBack);
        Assert.False(UI.isShowMoney);
        Assert.Null(UIMoney.instance);
        Assert.Same(quick, UIQuickStart.instance);
        AssertIcon(UIPublic.instance.quickGameIcon);
        Click(UIPublic.instance.btAchievement);
        Assert.True(UI.isShowAchievement);
        AssertIcon(UIPublic.instance.achievementIcon);
        Click(UIPublic.instance.btBack);
        AssertIcon(UIPublic.instance.quickGameIcon);
        Click(UIPublic.instance.btBack);
        Assert.Equal(GameState.HomePage, GlobalData.gameState);
        Assert.Null(UIQuickStart.instance);
        Assert.Null(UIPublic.instance);

        // The gold store opened at HomePage has its own top bar, and Back removes both the store
        // and the bar.
        Menu.showGold();
        Host.Step();
        Click(UIPublic.instance.btBack);
        Assert.Null(UIGold.instance);
        Assert.Null(UIPublic.instance);
    }

    /// <summary>
    /// The buy buttons call billing with their goods number: gold button 5 logs 5, and money button
    /// 2 logs 8. Opening the money store closes the gold store. Calling billing credits nothing, so
    /// gold plus money stays 0. Billing rejects -1 and GOODS_COUNT, and the count stays at 2, so
    /// rejected calls are not logged.
    /// </summary>
    [Fact]
    public void GoldAndMoneyButtonsOpenTheStoresWhoseButtonsCallBilling()
    {
        State(GameState.CareerUI);
        Click(UIPublic.instance.btGold);
        Assert.True(UI.isShowGold);
        AssertIcon(UIPublic.instance.storeIcon);
        Click(UIGold.instance.btBuy[5]);

        Click(UIPublic.instance.btMoney);
        Assert.Null(UIGold.instance);
        Assert.False(UI.isShowGold);
        Assert.True(UI.isShowMoney);
        AssertIcon(UIPublic.instance.storeIcon);
        Click(UIMoney.instance.btBuy[2]);

        Assert.Equal(new[] { 5, 8 }, Android.billingCalls);
        Assert.Equal(0, GameData.currentGold + GameData.currentMoney);
        Assert.False(Platform.callBilling(-1));
        Assert.False(Platform.callBilling(Platform.GOODS_COUNT));
        Assert.Equal(2, Android.billingCalls.Count);
    }

    [Fact]
    public void QuickStartByDragAndNextLoadsRacing()
    {
        // Three laps and KnockOut are set first, so AssertRacing shows that quick start resets
        // them to 1 and Normal.
        GlobalData.laps = 3;
        GlobalData.currentPlayMethod = PlayMethod.KnockOut;
        State(GameState.QuickStart);
        var list = UIQuickStart.instance.myscrollview;
        // The second drag continues from where the first left the list. That is 4.4 spacings left,
        // then 1.3 back, 3.1 in total, and the items asserted are 4 and then 3.
        UICamera.Drag(list.gameObject, new Vector2(-4.4f * Scenes.TrackSpacing, 0f));
        Assert.Equal(4, list.curSelectItem);
        UICamera.Drag(list.gameObject, new Vector2(1.3f * Scenes.TrackSpacing, 0f));
        Assert.Equal(3, list.curSelectItem);

        // No step after the click, so loading is shown not to have finished on the click alone.
        UICamera.Click(UIQuickStart.instance.NextBtn);
        Assert.False(Loading.hasGet100);
        Host.Step();
        AssertRacing(3);
    }

    /// <summary>
    /// The track id is read back only after PlayerPrefs.Reload, so it must have been saved, not
    /// just held. hasGet100 becomes true one step after Racing loads.
    /// </summary>
    static void AssertRacing(int track)
    {
        Assert.Equal("Racing", Application.loadedLevelName);
        Assert.Equal(track, GlobalData.currentTrackID);
        Assert.Equal(1, GlobalData.laps);
        Assert.Equal(PlayMethod.Normal, GlobalData.currentPlayMethod);
        PlayerPrefs.Reload();
        Assert.Equal(track, PlayerPrefs.GetInt("currentTrackID"));
        Assert.False(Loading.hasGet100);
        Host.Step();
        Assert.True(Loading.hasGet100);
    }

    [Fact]
    public void TrackButtonLoadsRacing()
    {
        State(GameState.QuickStart);
        Click(UIQuickStart.instance.btTrack[7].transform);
        AssertRacing(7);
    }

    [Fact]
    public void NotEnoughPopOpensTheStoreOnYesAndStaysOnNo()
    {
        State(GameState.SelectMoto);
        var moto = UISelectMoto.instance;
        foreach (bool gold in new[] { true, false })
        {
            Pop(gold);
            var pop = UIPopWindow.instance;
            Assert.StartsWith(gold ? "Gold" : "Money", pop.description.text);
            Assert.Equal(gold, pop.iconCoin.active);
            // The not-enough pop offers Yes and No only; its OK button stays hidden.
            Assert.False(pop.btOK.gameObject.active);
            Click(pop.btYes);
            Assert.Null(UIPopWindow.instance);
            // Yes opens the store that matches the pop, gold or money, and Back from it returns to
            // SelectMoto with Next enabled again.
            Assert.Equal(gold, UIGold.instance != null);
            Assert.Equal(!gold, UIMoney.instance != null);
            Assert.True(UIPublic.instance.btBack.isEnabled);
            Click(UIPublic.instance.btBack);
            Assert.True(UISelectMoto.instance.btNext.isEnabled);

            Pop(gold);
            // No clears all three pop flags, opens no store and enables the SelectMoto and top-bar
            // buttons again.
            Click(UIPopWindow.instance.btNo);
            Assert.Null(UIPopWindow.instance);
            Assert.False(UI.isShowPopWindow || UI.isShowGoldNotEnoughPop || UI.isShowMoneyNotEnoughPop);
            Assert.Null(gold ? (Component)UIGold.instance : UIMoney.instance);
            Assert.True(UISelectMoto.instance.btNext.isEnabled);
            Assert.True(UIPublic.instance.btGold.isEnabled);
            AssertIcon(UIPublic.instance.selectMotoIcon);
        }
        Assert.Same(moto, UISelectMoto.instance);
    }

    static void Reward()
    {
        Platform.playRewardVideo();
        Host.Step();
    }

    [Fact]
    public void VideoRewardInEachStoreIsGivenThenOkGivesControlsBack()
    {
        // From empty prefs the gold store reward gives 1 gold and the money store reward gives 100
        // money. While the reward pop shows, the store's buy button and Back stay disabled until
        // OK is pressed. The final texts "1" and "100" are the two rewards added to zero.
        State(GameState.QuickStart);
        foreach (bool gold in new[] { true, false })
        {
            Click(gold ? UIPublic.instance.btGold : UIPublic.instance.btMoney);
            UIStore store = gold ? UIGold.instance : UIMoney.instance;
            Reward();
            Assert.Equal(gold ? "You get gold 1!" : "You get money 100!", UIPopWindow.instance.description.text);
            Assert.False(store.btBuy[0].isEnabled);
            Assert.False(UIPublic.instance.btBack.isEnabled);

            Click(UIPopWindow.instance.btOK);
            Assert.Null(UIPopWindow.instance);
            Assert.True(store.btBuy[0].isEnabled);
            Assert.True(UIPublic.instance.btBack.isEnabled);
        }
        Assert.Equal(("1", "100"), (UIPublic.instance.goldValue.text, UIPublic.instance.moneyValue.text));
    }

    [Fact]
    public void VideoRewardInSelectMotoGoesByCountAndSkipsThePopInTheTutorial()
    {
        State(GameState.SelectMoto);
        // The gold and money values are running totals. With count 6 the reward gives 1 gold and
        // no money. With count 7 it gives 100 money, and gold stays 1.
        foreach (var (count, gold, money) in new[] { (6, 1, 0), (7, 1, 100) })
        {
            GameData.rewardVideoCount = count;
            Reward();
            Assert.Equal((gold, money), (GameData.currentGold, GameData.currentMoney));
            Assert.False(UISelectMoto.instance.btNext.isEnabled);
            Click(UIPopWindow.instance.btOK);
            Assert.True(UISelectMoto.instance.btNext.isEnabled);
        }

        // With tutorial 7 not passed, the reward shows no pop: money goes from 100 to 200, and
        // Next is enabled again even though the controls were disabled just before.
        GameData.hasPassTutorial[7] = false;
        UISelectMoto.instance.disableControl();
        Reward();
        Assert.Null(UIPopWindow.instance);
        Assert.Equal("200", UIPublic.instance.moneyValue.text);
        Assert.True(UISelectMoto.instance.btNext.isEnabled);
    }

    [Fact]
    public void PurchasesAddGoldMoneyAndTheSaleAndAreKept()
    {
        State(GameState.CareerUI);
        Assert.True(Menu.sale.active);
        // product_1 gives 50 gold, and product_8 gives 13000 money and turns on ad-free.
        Buy("product_1");
        Assert.Equal("50", UIPublic.instance.goldValue.text);
        Assert.False(Platform.getAdFree());
        Buy("product_8");
        Assert.Equal("13000", UIPublic.instance.moneyValue.text);
        Assert.True(Platform.getAdFree());
        // Sent with no step, yet money is already 39000, that is 13000 plus 26000, and the sale is
        // hidden. So the purchase takes effect during the message itself.
        PlatformObject.SendMessage("onPurcaseSuccess", "product_13");
        Assert.Equal(39000, GameData.currentMoney);
        Assert.False(Menu.sale.active);

        // After a restart the gold, the money and the bought sale all come back, and the sale
        // stays hidden.
        Scenes.Start();
        Host.Run(0.3f);
        Assert.Equal((50, 39000, true), (GameData.currentGold, GameData.currentMoney, GameData.hasBuySale));
        Assert.False(Menu.sale.active);
    }

    [Fact]
    public void LimitedTimeOfferShowsTheSaleWhileItRuns()
    {
        Assert.True(Menu.sale.active);
        // The offer starts with about 24 hours (86400 seconds) left, allowing 10 seconds for
        // start-up. Advancing real time by a full day ends it, and the remaining time then reads
        // -1.
        Assert.InRange(Platform.getRemainLimitedTime(), 24 * 60 * 60 - 10, 24 * 60 * 60);
        Time.realtimeSinceStartup += 24 * 60 * 60;
        Host.Step();
        Assert.False(Menu.sale.active);
        Assert.Equal(-1, Platform.getRemainLimitedTime());

        // A restarted offer shows the sale and sets the Android offer state to 0. Completing the
        // offer hides the sale and sets the state to 1.
        Platform.startTimeLimitedOffer();
        Host.Step();
        Assert.True(Menu.sale.active);
        Assert.Equal(0, Android.limitedOfferState);
        Platform.completeCurrentTimeLimitedOffer();
        Host.Step();
        Assert.False(Menu.sale.active);
        Assert.Equal(1, Android.limitedOfferState);
        Platform.startTimeLimitedOffer();
    }

    [Fact]
    public void PauseSetsTheNotificationAndResumeCancelsIt()
    {
        PlatformObject.SendMessage("OnApplicationPause", true);
        // Pausing posts the notification at index 1 of the recorded list, made of the two
        // notification strings plus a delay of 86400 seconds, which is 24 hours. Resuming clears
        // the whole list.
        Assert.Equal(Platform.notification[0] + ": " + Platform.notification[1] + " in 86400", Android.notifications[1]);
        PlatformObject.SendMessage("OnApplicationPause", false);
        Assert.Empty(Android.notifications);
    }

    [Fact]
    public void SavedValuesComeBackWhenTheGameStartsAgain()
    {
        // The file is wiped and the achievement array zeroed before start-up, so the eight -1
        // values prove that start-up fills defaults when no file exists. Tutorial 7, set by the
        // constructor, is never saved and so comes back false.
        File.Delete(PlayerPrefs.path);
        GameData.canGetAchievementIndex = new int[8];
        Scenes.Start();
        Host.Run(0.3f);
        Assert.Equal(new[] { -1, -1, -1, -1, -1, -1, -1, -1 }, GameData.canGetAchievementIndex);
        Assert.Equal(new int[8], GameData.nextAchievementGetIndex);
        Assert.True(GameData.isSoundOn);

        GameData.isSoundOn = false;
        GameData.bestSpeed = 190;
        GameData.rewardVideoCount = 3;
        GameData.hasPassTutorial[3] = true;
        GameData.canGetAchievementIndex[1] = 2;
        GameData.nextAchievementGetIndex[1] = 1;
        GameData.motoLevel[2] = 5;
        GameData.setGravity(true);
        GameData.setHasRate(true);
        GameData.setCurrentTrackID(6);
        GameData.setGold(9);
        GameData.saveData();
        // These changes come after saveData, so the restart must bring back the saved values
        // instead: sound off, speed 190 and rate set.
        GameData.bestSpeed = 0;
        GameData.isSoundOn = GameData.hasRate = true;

        Scenes.Start();
        Host.Run(0.3f);
        Assert.Equal((false, 190, 3, true, 9), (GameData.isSoundOn, GameData.bestSpeed, GameData.rewardVideoCount, GameData.hasRate, GameData.currentGold));
        Assert.Equal(new[] { false, false, false, true, false, false, false, false }, GameData.hasPassTutorial);
        Assert.Equal(2, GameData.canGetAchievementIndex[1]);
        Assert.Equal(1, GameData.nextAchievementGetIndex[1]);
        Assert.Equal(new[] { 0, 0, 5, 0, 0, 0 }, GameData.motoLevel);
        Assert.True(GlobalData.isGravityControl);
        Assert.Equal(6, GlobalData.currentTrackID);
    }
}
