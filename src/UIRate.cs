/*
 * Rating prompt shown during play, placed under UIControlInPlay's root. show records that the
 * prompt was shown and saves that before the player answers. Either button plays the click sound,
 * hands control back to UIComplete and destroys the prompt, and the Yes button also opens the
 * platform rating page first.
 */
using UnityEngine;

public class UIRate : MonoBehaviour
{
    public static UIRate instance;

    public UIButton btYes;

    public UIButton btNo;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(this.btYes.gameObject).onClick = gotoRate;
        UIEventListener.Get(this.btNo.gameObject).onClick = noRate;
    }

    void normaliseScale()
    {
        Transform[] nodes = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < nodes.Length; ++i)
        {
            nodes[i].localScale = Vector3.one;
        }
    }

    #region callback

    void gotoRate(GameObject obj)
    {
        Platform.rating();
        onButtonClick();
    }

    void noRate(GameObject obj)
    {
        onButtonClick();
    }

    void onButtonClick()
    {
        AudioController.instance.play(AudioType.Button_Press);
        UIComplete.instance.enableControl();
        hide();
    }
    #endregion
    public void show()
    {
        transform.parent = UIControlInPlay.instance.transform;
        normaliseScale();

        // The flag is set both on the static field and through the setter before saving.
        GameData.hasRate = true;
        GameData.setHasRate(true);
        GameData.saveData();
    }

    public void hide()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }
}
