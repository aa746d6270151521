// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject and for the app's Android side: the static
// currentActivity of com.unity3d.player.UnityPlayer is an AndroidActivity, whose methods answer each call
// that Platform.cs makes from the activity's own state, and log it. Billing answers unpaid: callBilling
// never reports a purchase. A reward video ends at once and sends videoReward to the object named Platform.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object target;

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        object Invoke(string methodName, object[] args)
        {
            MethodInfo m = target?.GetType().GetMethod(methodName);
            if (m == null) throw new MissingMethodException(target?.GetType().Name, methodName);
            var ps = m.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            Debug.Log("Android: " + methodName + "(" + string.Join(", ", args) + ")");
            return m.Invoke(target, values);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject { target = new AndroidActivity() };
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName) where T : class =>
            className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? activity as T : null;

        public static AndroidActivity currentActivity => (AndroidActivity)activity.target;

        internal static void Reset() => activity.target = new AndroidActivity();
    }

    // The app's Android side, as far as the game calls it.
    public class AndroidActivity
    {
        const float FakeLoadingMillis = 5000f;
        public bool billingCreated, fakeLoadingShown = true, featureViewShown, fullScreenShown;
        public int dailyBonusDay, bonusGetCount, remainLimitedTime = 24 * 60 * 60, limitedOfferState = -1;
        public readonly List<int> billingCalls = new List<int>();
        public readonly Dictionary<int, string> notifications = new Dictionary<int, string>();

        public bool isUnityAndroidConnectSuccess() => true;
        public float internalGetLeftTime() => Mathf.Max(0f, FakeLoadingMillis - Time.realtimeSinceStartup * 1000f);
        public void internalHideFakeLoading() => fakeLoadingShown = false;
        public void creatBilling() => billingCreated = true;
        public void callBilling(int id) => billingCalls.Add(id);

        public int internalGetMoneyAmounts() => PlayerPrefs.GetInt("android.money", 0);
        public void internalSaveMoneyAmounts(int count) { PlayerPrefs.SetInt("android.money", count); PlayerPrefs.Save(); }
        public int internalGetGoldAmounts() => PlayerPrefs.GetInt("android.gold", 0);
        public void internalSaveGoldAmounts(int count) { PlayerPrefs.SetInt("android.gold", count); PlayerPrefs.Save(); }

        public bool internalCanShowBonus() => dailyBonusDay == 0;
        public void internalSetDailyBonusDay() { dailyBonusDay++; bonusGetCount++; }
        public int internalGetDailyBonusDay() => dailyBonusDay;
        public int internalGetBonusAlreadyGetCount() => bonusGetCount;

        public bool internalGetAdFree() => PlayerPrefs.GetInt("android.adFree", 0) == 1;
        public void internalSetAdFreeTrue() { PlayerPrefs.SetInt("android.adFree", 1); PlayerPrefs.Save(); }
        public void internalShowFeatureView(int pos) => featureViewShown = true;
        public void internalHideFeatureView() => featureViewShown = false;
        public bool internalIsFulScreenSmallReady() => true;
        public bool internalIsFullScreenSmallShowing() => fullScreenShown;
        public void internalShowFullScreenSmall() => fullScreenShown = true;
        public void internalShowFullScreenExitSmall() => fullScreenShown = true;
        public void internalHideFullScreenSmall() => fullScreenShown = false;

        public bool internalCanVedioBtShow() => true;
        public void internalPlayReward() => GameObject.Find("Platform")?.SendMessage("videoReward");

        public void internalSetNotification(int id, int hasGetReward, long delay, string title, string message) =>
            notifications[id] = title + ": " + message + " in " + delay;
        public void internalCancelNotification(int id) => notifications.Remove(id);

        public int internalGetRemainLimitedTime() => remainLimitedTime;
        public void internalSaveTimeLimitedOffer(int isComplete) => limitedOfferState = isComplete;

        // Calls that only leave the game or report an event: the log line is all they do here.
        public void internalMoreGames() { }
        public void internalDirectToMarket() { }
        public void internalQuitGame() { }
        public void flurryEvent_onRetryTime(int levelID) { }
        public void flurryEvent_onLogLevelSecondDay(int levelID) { }
        public void flurryEvent_onLogMotoLevel(int motoID, int motoLevel) { }
    }
}
