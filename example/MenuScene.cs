/*
 * Builds the main-menu scene in code. It creates a UI root with the menu controller, then screen
 * templates that are filled with child objects, passed to Host.Asset and stored on the controller,
 * which later instantiates copies of them.
 */
using UnityEngine;

public static partial class Scenes
{
    public const float TrackSpacing = 300f;

    static void MainMenu()
    {
        var root = new GameObject("UIRoot");
        var control = new GameObject("MainMenuGameControl").AddComponent<MainMenuGameControl>();
        control.thisRoot = root.AddComponent<UIRoot>();
        root.AddComponent<UIControlInMainMenu>();

        var top = Prefab<UIPublic>();
        // Re-parents the five mode icons under the state icon's transform.
        foreach (var icon in new[] { top.careerIcon, top.quickGameIcon, top.selectMotoIcon, top.storeIcon, top.achievementIcon })
            icon.transform.parent = top.uiStateIcon.transform;
        control.uiPublic = top;

        var quick = new GameObject("UIQuickStart").AddComponent<UIQuickStart>();
        quick.myscrollview = Child(quick, "scroll").AddComponent<MyScrollView>();
        quick.scroll = quick.myscrollview.transform;
        for (int i = 0; i < quick.btTrack.Length; i++)
        {
            quick.btTrack[i] = Child(quick.scroll, "track" + i);
            // Tracks sit TrackSpacing apart along x: track 3 sits at x = 900, so dragging the list
            // by -900 puts it nearest the centre for MyScrollView.
            quick.btTrack[i].transform.localPosition = new Vector3(i * TrackSpacing, 0f, 0f);
        }
        control.uiQuickStart = Prefab(quick);

        control.uiSelectMoto = Prefab<UISelectMoto>();
        control.uiGold = Prefab<UIGold>();
        control.uiMoney = Prefab<UIMoney>();
        control.uiPopWindow = Prefab<UIPopWindow>();
        Fill(control);

        Fill(new GameObject("AudioController").AddComponent<AudioController>());
        Fill(new GameObject("TurtorialManager").AddComponent<TurtorialManager>());
    }

    /// <summary>
    /// With no component given, it makes a new object named after the type. It fills the
    /// component's empty fields through Fill, then hands its object to Host.Asset.
    /// </summary>
    static T Prefab<T>(T c = null) where T : Component
    {
        c = Fill(c ?? new GameObject(typeof(T).Name).AddComponent<T>());
        Host.Asset(c.gameObject);
        return c;
    }
}
