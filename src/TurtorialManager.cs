using UnityEngine;

public class TurtorialManager : MonoBehaviour
{
    public static TurtorialManager instance;

    public GameObject hintAccelerate;
    public GameObject hintBrake;

    private GameObject showingHint;

    private int showingStep;

    public bool isInTurtorial
    {
        get { return !GameData.hasPassTutorial[3] || !GameData.hasPassTutorial[7]; }
    }

    public void showHint(int step)
    {
        showingStep = step;
        showingHint = step == 3 ? hintAccelerate : hintBrake;
        showingHint.SetActive(true);
    }

    public void onButtonClick()
    {
        if (showingHint != null)
        {
            GameData.hasPassTutorial[showingStep] = true;
            GameData.saveData();
            showingHint.SetActive(false);
            showingHint = null;
        }
    }

    public void onHintBrake()
    {
        showHint(7);
        GameController.instance.isDetectSpeed = false;
    }

    void Awake()
    {
        instance = this;
        hintAccelerate.SetActive(false);
        hintBrake.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }
}
