using UnityEngine;

public class UIComplete : MonoBehaviour
{
    public static UIComplete instance;

    public UIButton btRetry;

    public UIButton btMainMenu;

    public UILabel rank;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(btRetry.gameObject).onClick = retry;
        UIEventListener.Get(btMainMenu.gameObject).onClick = mainMenu;
    }

    void retry(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        GameController.instance.restart();
        hide();
    }

    void mainMenu(GameObject obj)
    {
        AudioController.instance.play(AudioType.Button_Press);
        Loading.loadLevel("MainMenu");
    }

    public void show()
    {
        transform.parent = UIControlInPlay.instance.transform;
        rank.text = GameController.instance.getMotoRank(GameController.instance.playerLoadID) + "/6";
        if (!GameData.hasRate)
        {
            disableControl();
            Instantiate(GameController.instance.uiRate).show();
        }
    }

    public void hide()
    {
        Destroy(gameObject);
    }

    public void enableControl()
    {
        btRetry.isEnabled = true;
        btMainMenu.isEnabled = true;
    }

    public void disableControl()
    {
        btRetry.isEnabled = false;
        btMainMenu.isEnabled = false;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
