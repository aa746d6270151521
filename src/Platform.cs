/*
 * Bridges the game to the Android activity through JNI. init looks up the current activity once,
 * and each static wrapper calls a named Java method on it for ads, the daily bonus, currency
 * storage, billing, notifications and event logging. Every wrapper checks currentActivity first,
 * so in debug builds, or when the native connection check fails, they do nothing and return their
 * fallback (false, 0 or -1). Instance methods such as videoReward and onPurcaseSuccess handle
 * results like a finished reward video or a purchase, and update GameData and whichever UI is
 * open. A limited-time-offer countdown is kept locally from realtimeSinceStartup; init seeds it
 * and startTimeLimitedOffer resets it.
 */
using UnityEngine;
using System;

public class Platform : MonoBehaviour
{		
	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so at most one Platform survives
	/// scene loads.
	/// </summary>
	private static Platform instance = null;
	public static AndroidJavaClass jc;  
	public static  AndroidJavaObject currentActivity;   
		
	
	/// <summary>
	/// Guards init so the JNI lookup and timer seeding happen only once, however often init is
	/// called.
	/// </summary>
	private static bool isInit = false;
	
	public static void init() 
	{
		if(isInit){
			return;
		}
		isInit = true;
		
		jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
		currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");  
		// Debug builds drop the activity, which sends every wrapper below down its fallback path.
		if(Debug.isDebugBuild)
		{
			currentActivity = null;
		}
		
		// A failed connection check is treated the same as having no activity.
		if(currentActivity!=null && !currentActivity.Call<bool>("isUnityAndroidConnectSuccess"))
		{
			currentActivity = null;
		}
		
		if(currentActivity!=null)
		{
			// Launch wait is the fixed 5 seconds minus the native value divided by 1000; e.g. 3200
			// gives 5 - 3.2 = 1.8.
			lanuchWaitTime = FAKE_LOADING_TIME - currentActivity.Call<float>("internalGetLeftTime")/1000;	
		}
		else
		{
			lanuchWaitTime = 0;
		}
		Debug.Log("lanuchWaitTime:"+lanuchWaitTime);
		// Clamped so the wait is never below 0.1; e.g. a native 6000 gives -1, which is stored as
		// 0.1. Without an activity it also ends up at 0.1.
		if(lanuchWaitTime<0.1f){
			lanuchWaitTime = 0.1f;
		}
		
		limitedStartTime = Time.realtimeSinceStartup;
		// Seeds the countdown with the native value, or 5 without an activity;
		// remainLimitedStartTime and limitedStartTime form the base that getRemainLimitedTime
		// subtracts elapsed time from.
		remainLimitedTime = internaleGetRemainLimitedTime();
		remainLimitedStartTime = remainLimitedTime;
		Debug.Log("remainLimitedTime:"+remainLimitedTime);
	}
	    
    void Awake()
    {   
        if(instance!=null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            // Gives the object a fixed name equal to the class name, so it can be addressed by
            // that name.
            gameObject.name = this.GetType().ToString();
            DontDestroyOnLoad(this);
        }
    }
    
    void OnDestroy()
    {
        if(this==instance)
        {
            instance = null;
        }
    }
        
    public static bool hasWaitFakeLoadingOver = false;
    public static bool hasMainMenuShowFullScreen = false;
	public static float lanuchWaitTime = 0;
	const float FAKE_LOADING_TIME = 5f;
		
	public static string[] notification = new string[]
	{
		"Racing time!",
		"The engine is calling you!",				
	};
	//billing
	public static int []COINS_ADD = new int[]{50,130,300,650,1700,3500,5000,13000,30000,65000,170000,350000,26000};
	/// <summary>
	/// COINS_ADD, GOODS_ID and GOODS_PRICE are parallel by index: COINS_ADD[i] is the amount
	/// granted for GOODS_ID[i]. Indices 0-5 add gold, 6-11 add money, and 12 adds money and marks
	/// the sale as bought.
	/// </summary>
	public static string []GOODS_ID = new string[]{
					"product_1",
					"product_2",
					"product_3",
					"product_4",
					"product_5",
					"product_6",
					"product_7",
					"product_8",
					"product_9",
					"product_10",
					"product_11",
					"product_12",
					"product_13"};
	public static float []GOODS_PRICE = new float[]{1.99f,4.99f,9.99f,19.99f,49.99f,99.99f,
					1.99f, 4.99f,9.99f,19.99f,49.99f,99.99f,
					4.99f};
	/// <summary>
	/// Matches the length of each goods array; callBilling checks against GOODS_ID.Length rather
	/// than this constant.
	/// </summary>
	public const int GOODS_COUNT = 13;
	
	//limited time offer
	const int LIMITED_TIME_OFFER_TIME = 24 * 60 *  60;
	/// <summary>
	/// limitedStartTime is the realtimeSinceStartup when the countdown was seeded, and
	/// remainLimitedStartTime is the seconds left at that moment; a fresh offer starts at 24*60*60
	/// = 86400 seconds.
	/// </summary>
	static float limitedStartTime = 0;
	static float remainLimitedStartTime = 0;
	static int remainLimitedTime = 0;//return -1 if has complete time limitted offer. 
	
	/// <summary>
	/// True only when the native small full-screen ad is ready and ad-free has not been bought.
	/// </summary>
	public static bool willShowFullScreenSamll()
	{
		return isFullScreenSmallReady() && !getAdFree();
	}

	public static bool canShowDailyBonus()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<bool>("internalCanShowBonus");
		}
		
		return false;	
	}
	
	public static void setDailyBonusDay()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalSetDailyBonusDay");
		}			
	}
	
	public static int getDailyBonusDay()
	{
		if(currentActivity!=null)
		{
			return currentActivity.Call<int>("internalGetDailyBonusDay");				
		}
	
		return 0;	
	}
	
	
	public static bool getAdFree()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<bool>("internalGetAdFree");				
		}
		
		return false;
	}
	
	/// <summary>
	/// Stores ad-free natively, then hides both ad views; without an activity the hide calls are
	/// also no-ops.
	/// </summary>
	public static void setAdFree()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalSetAdFreeTrue");				
		}
		
		Platform.hideFeatureView();		
		Platform.hideFullScreenSmall();		
	}
	
	
	public static void showMoreGames()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalMoreGames");
		}		
	}
	
	public static void playRewardVideo()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalPlayReward");
		}		
	}  
	
	public static bool canShowVideoBt()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<bool>("internalCanVedioBtShow");
		}
		
		return false;		
	}

	public static void showFeatureView()
	{	
		int featureViewType = (int)FeatureViewPosType.MIDDLE;
		// The feature view is shown only once GameData.hasRate is set; this overload uses the
		// MIDDLE position.
		if (GameData.hasRate)
        {
        	if(currentActivity!=null)
			{
				currentActivity.Call("internalShowFeatureView", featureViewType);
			}			
        }
	}
	
	public static void showFeatureView(FeatureViewPosType type)
	{	
		int featureViewType = (int)type;
		
        if (GameData.hasRate)
        {
        	if(currentActivity!=null)
			{
				currentActivity.Call("internalShowFeatureView", featureViewType);
			}			
        }
	}
	
	
	public static void hideFeatureView()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalHideFeatureView");
		}		
	}
	
	public static void showFullScreenSmall()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalShowFullScreenSmall");
		}
	}
	
	public static void showFullScreenSmallExit()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalShowFullScreenExitSmall");
		}
	}
	
	public static bool isFullScreenSmallShowing()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
		}
		
		return false;	
	}
    
    public static bool isFullScreenSmallReady()
    {
        if(currentActivity!=null)
		{
			return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
		}
		
		return false;	
    }
	
	public static void hideFullScreenSmall()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalHideFullScreenSmall");
		}
	}
	
	
	
	/// <summary>
	/// Marks the offer as not complete natively, then restarts the local countdown at 86400 seconds
	/// from now.
	/// </summary>
	public static void startTimeLimitedOffer()
	{
		internalSaveTimeLimitedOffer(false);
		remainLimitedTime = LIMITED_TIME_OFFER_TIME;
		remainLimitedStartTime = remainLimitedTime;
		limitedStartTime = Time.realtimeSinceStartup;
	}

	
	public static void completeCurrentTimeLimitedOffer()
	{
		internalSaveTimeLimitedOffer(true);
		// -1 makes getRemainLimitedTime report completion until startTimeLimitedOffer runs again.
		remainLimitedTime = -1;
	}
	
	
	// return -1 if has completed.
	public static int getRemainLimitedTime()
	{
		// A stored value at or below zero means finished: the method returns -1 without
		// recomputing, so a countdown that has ended stays ended.
		if(remainLimitedTime <= 0)
		{
			return -1;
		}
		
		// Seconds left = base minus elapsed real time, truncated; e.g. base 86400 with 100.7 s
		// elapsed gives 86299. The call that first crosses zero can return 0 or a small negative
		// value; calls after it return -1.
		remainLimitedTime = (int)(remainLimitedStartTime - (Time.realtimeSinceStartup-limitedStartTime));
		return remainLimitedTime;
	}
	
	public static int getBonusAlreadyGetCount()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<int>("internalGetBonusAlreadyGetCount");
		}
		
		return  -1;	
	}
	//asset
	public static int readMoney()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<int>("internalGetMoneyAmounts");
		}
		
		// Returns -1 without an activity, which keeps "no data" apart from a real balance of 0.
		return  -1;	
	}
	
	public static bool saveMoney(int count)
	{		
		if(currentActivity!=null)
		{
			object[] param = new object[] { count };
			currentActivity.Call("internalSaveMoneyAmounts",param);
			// True only says the value was handed to the activity.
			return true;
		}
		
		return false;
	}
	
	public static int readCoins()
	{		
		if(currentActivity!=null)
		{
			return currentActivity.Call<int>("internalGetGoldAmounts");
		}
			
		return  -1;	
	}
	
	public static bool saveCoins(int coins)
	{		
		if(currentActivity!=null)
		{
			object[] param = new object[]{coins};
			currentActivity.Call("internalSaveGoldAmounts", param);
			return true;
		}
		return false;
	}
	//rate
	public static void rating()
	{		
		if(currentActivity!=null)
		{
			currentActivity.Call("internalDirectToMarket");
		}
			
	}
	
	//billing
	public static void createBilling()
	{		
		if(currentActivity!=null)
		{
			currentActivity.Call("creatBilling");
		}	
	}
	
	public static bool callBilling (int id)
	{
		// Ids outside GOODS_ID are rejected before any native call. True only means the request
		// was handed to the activity; granting goods happens in onPurcaseSuccess.
		if(id<0 || id>=GOODS_ID.Length)
		{
			Debug.LogError("callBilling error: wrong id");
			return false;
		}
		
		if(currentActivity!=null)
		{
			object[] param = new object[] { id };
			currentActivity.Call("callBilling",param);
            return true;
		}
        
        return false;
        
	}
	
	
	//logo
	public static void disableFakeLoading()
	{
		if(currentActivity!=null)
		{
			currentActivity.Call("internalHideFakeLoading");
		}	
	}
	
	//Notification
	public static void setNotification(int id, bool hasGetReward, long delay, string title, string message)
	{
		if(currentActivity!=null)
		{
			
			// The bool is sent as 1 or 0 and the delay as a long.
			object[] param = new object[] { id, hasGetReward?1:0, delay, title, message};
			currentActivity.Call("internalSetNotification",param);
		}			
	}	
	
	public static void cancleNotification(int id)
	{
		if(currentActivity!=null)
		{
			object[] param = new object[] { id};
			currentActivity.Call("internalCancelNotification",param);
		}
	}
	
	public static void cancleAllNotification()
	{
		if(currentActivity!=null)
		{
			// Cancels ids 1 and 2 only; a notification with any other id stays scheduled.
			for(int i = 1;i <= 2;i++)
			{
				cancleNotification(i);
			}
		}
	}	
	
	
	//time limitted offer
	
	static int internaleGetRemainLimitedTime()
	{
		if(currentActivity!=null)
		{
			return currentActivity.Call<int>("internalGetRemainLimitedTime");
		}
		
		// Fallback countdown of 5 when there is no activity.
		return 5;
	}
	
	static void internalSaveTimeLimitedOffer(bool isCompleteCurrent)
	{
		if(currentActivity!=null)
		{			
			int param = 0;
			if(isCompleteCurrent)
			{
				param = 1;
			}
			else
			{
				param = 0;
			}
			
			currentActivity.Call("internalSaveTimeLimitedOffer",param);
		}
		
		// Logs even when nothing was forwarded.
		Debug.Log("save LTD");
	}	
	
	
	public static void flurryEvent_onRetryTime(int levelID)
	{
		if(currentActivity!=null)
		{			
			object[] param = new object[]{levelID};
			currentActivity.Call("flurryEvent_onRetryTime",param);
		}
	}
	
	public static void flurryEvent_onLogLevelSecondDay(int levelID)
	{
		if(currentActivity!=null)
		{			
			object[] param = new object[]{levelID};
			currentActivity.Call("flurryEvent_onLogLevelSecondDay",param);
		}
	}
	
	
	
	public static void flurryEvent_onLogMotoLevel(int motoID,int motoLevel)
	{
		if(currentActivity!=null)
		{			
			object[] param = new object[]{motoID, motoLevel};
			currentActivity.Call("flurryEvent_onLogMotoLevel",param);
		}
	}
	
	
	
	//event
	public void videoReward()
	{	
		
		// The reward depends on the first open panel, checked in this order. The UIMoney panel
		// gives 100 money and the UIGold panel 1 gold. UISelectMoto gives 1 gold while
		// rewardVideoCount is at most 6, and 100 money after that.
		if(UIMoney.instance!=null)
		{
			GameData.currentMoney+=100;
			GameData.setMoney(GameData.currentMoney);
			
			if(AudioController.instance!=null)
			{
				AudioController.instance.play(AudioType.Money);
			}
			
			UIMoney.instance.disableControl();			
		}
		else if(UIGold.instance!=null)
		{
			GameData.currentGold+=1;
			GameData.setGold(GameData.currentGold);
			if(AudioController.instance!=null)
			{
				AudioController.instance.play(AudioType.Coin);
			}
			UIGold.instance.disableControl();
		}
		else if(UISelectMoto.instance!=null)
		{
			if(GameData.rewardVideoCount <= 6)
			{
				GameData.currentGold+=1;
				GameData.setGold(GameData.currentGold);
				
				if(AudioController.instance!=null)
				{
					AudioController.instance.play(AudioType.Coin);
				}
			}
			else
			{
				GameData.currentMoney+=100;
				GameData.setMoney(GameData.currentMoney);
				if(AudioController.instance!=null)
				{
					AudioController.instance.play(AudioType.Money);
				}
			}
			
			UISelectMoto.instance.disableControl();			
		}
		
		// Saved even when no panel matched and nothing changed.
		GameData.saveData();
		
		// During the tutorial only the money display is refreshed and the next button re-enabled;
		// otherwise the main menu pop window is opened to show the video reward.
		if(TurtorialManager.instance.isInTurtorial)
		{
			if(UIPublic.instance!=null)
			{
				UIPublic.instance.refreshMoneyAndGold();
			}
				
			if(UISelectMoto.instance!=null)
			{
				UISelectMoto.instance.btNext.isEnabled = true;
			}
		}
		else
		{
			UIControlInMainMenu.instance.isShowPopWindow = true;
			UIControlInMainMenu.instance.isShowVideoReward = true;
			
			MainMenuGameControl.instance.showPopWindow();
			
			if(UIPublic.instance!=null)
			{
				UIPublic.instance.disableControl();
			}
		}
	}
	
	public void setVideoButton(string state)
	{
	
		// The tutorial always blocks the video reward button, whatever state is sent.
		if(TurtorialManager.instance.isInTurtorial)
		{
			GlobalData.canPressVedioReward = false;
			return;			
		}
		
		// Only the exact string "1" enables the button; any other value disables it.
		if(state.Equals("1"))
		{
			GlobalData.canPressVedioReward = true;
		}
		else
		{
			GlobalData.canPressVedioReward = false;
		}
	}
	
	public void onAndroidCreate(string message)
	{
		// Runs only after the fake loading wait is over. It re-fetches the activity from jc
		// without the debug-build and connection checks that init applies, so init must have run
		// first.
		if(hasWaitFakeLoadingOver)
		{
			currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			createBilling();
			disableFakeLoading();		
			hideFeatureView();
		}
	}
	
	public void onPurcaseSuccess(string purchaseSku)
	{
		// Linear search of GOODS_ID; an unknown SKU matches nothing and grants nothing.
		for(int i = 0;i < GOODS_ID.Length;i++)
		{
			if(purchaseSku.Equals(GOODS_ID[i]))
			{
				// Every product except indices 0, 6 and 12 also grants ad-free; e.g. "product_8"
				// is index 7, which grants ad-free and 5000 money.
				if(i!=0 && i!=6 && i!=12)
				{
					setAdFree();
				}
				
				if(i<6)//gold
				{
					if(AudioController.instance!=null)
					{
						AudioController.instance.play(AudioType.Coin);
					}
					
					GameData.currentGold+=COINS_ADD[i];
					GameData.setGold(GameData.currentGold);
					GameData.saveData();
					
					if(UIPublic.instance!=null)
					{
						UIPublic.instance.refreshMoneyAndGold();
					}
				}
				else if (i>=6 && i<GOODS_ID.Length-1)
				{
					if(AudioController.instance!=null)
					{
						AudioController.instance.play(AudioType.Money);
					}
					
					GameData.currentMoney+=COINS_ADD[i];
					GameData.setMoney(GameData.currentMoney);
					GameData.saveData();
					if(UIPublic.instance!=null)
					{
						UIPublic.instance.refreshMoneyAndGold();
					}
				}
				else if (i==GOODS_ID.Length-1)
				{
					if(AudioController.instance!=null)
					{
						AudioController.instance.play(AudioType.Money);
					}
					
					GameData.currentMoney+=COINS_ADD[i];
					GameData.setMoney(GameData.currentMoney);
					GameData.hasBuySale = true;
					GameData.setHasBuySale(GameData.hasBuySale);
					GameData.saveData();
					MainMenuGameControl.instance.hideSale();
				}
				
				// Stops at the first match; the SKUs are distinct, so each call grants at most one
				// product.
				break;
			}
		}
		
		
	}
	
	public void onFullScreenSmallClosed()
	{
		if(UIExit.instance!=null)
		{
			UIExit.instance.onPlatfomFullScreenSmallClosed();
		}
	}	
	
	
	public static void quitGame()
	{		
		if(currentActivity!=null)
		{
			currentActivity.Call("internalQuitGame");
		}
	}
    
}
