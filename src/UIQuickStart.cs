/*
 * Track picker for quick races: any track button, or the Next button using the scroll view's
 * current item, sets a one-lap Normal race, saves the track ID and loads the "Racing" scene. show
 * reparents the view under the menu root, normalises scales, takes the UIRoot from whichever
 * controller exists and shows the platform feature view; hide removes that view before destroying
 * the object.
 */
using UnityEngine;

public class UIQuickStart : MonoBehaviour
{
    /// <summary>
    /// The position in this array is the track ID that a click selects.
    /// </summary>
    public GameObject[] btTrack = new GameObject[9];

    public Color normalColor;

    public Color selectedColor;

    public static UIQuickStart instance;

    [HideInInspector]
    public UIRoot thisRoot;

    public Transform scroll;
    public MyScrollView myscrollview;
    public GameObject NextBtn;
    void Awake()
    {
        instance = this;
        UIEventListener.Get(NextBtn).onClick = btnNext;
        for (int i = 0; i < btTrack.Length; i++)
        {
            UIEventListener.Get(btTrack[i]).onClick = selectTrack;
        }
    }

    void normaliseScale()
    {
        Transform[] nodes = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < nodes.Length; ++i)
        {
            nodes[i].localScale = Vector3.one;
        }

        // The main-menu controller is preferred; the race controller's root is the fallback.
        if (MainMenuGameControl.instance != null)
        {
            thisRoot = MainMenuGameControl.instance.thisRoot;
        }
        else if (GameController.instance != null)
        {
            thisRoot = GameController.instance.thisRoot;
        }
    }
    #region call back

    void btnNext(GameObject obj)
    {
        GlobalData.currentPlayMethod = PlayMethod.Normal;
        GlobalData.laps = 1;
        AudioController.instance.play(AudioType.Button_Press);
        // The track comes from the scroll view's selection instead of a clicked button.
        GlobalData.currentTrackID = myscrollview.curSelectItem;
        GameData.setCurrentTrackID(GlobalData.currentTrackID);
        GameData.saveData();
        Loading.loadLevel("Racing");
    }         

    void selectTrack(GameObject obj)
    {
        GlobalData.currentPlayMethod = PlayMethod.Normal;
        GlobalData.laps = 1;
        AudioController.instance.play(AudioType.Button_Press);
        for (int i = 0; i < 9; i++)
        {
            // A button is matched by its name, and the loop goes on after a match, so each button
            // name must be unique for a click to load one track.
            if (obj.name.CompareTo(btTrack[i].name) == 0)
            {
                GlobalData.currentTrackID = i;
                GameData.setCurrentTrackID(GlobalData.currentTrackID);
                GameData.saveData();
                Loading.loadLevel("Racing");
            }
        }
    }

    #endregion

    public void show()
    {
        transform.parent = UIControlInMainMenu.instance.transform;

        normaliseScale();
        GlobalData.currentPlayMethod = PlayMethod.Normal;
        Platform.showFeatureView();
    }
    
    public void hide()
    {
        Platform.hideFeatureView();
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }
}
