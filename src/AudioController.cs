using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    [HideInInspector]
    public bool isPlayingShatu;

    public void play(AudioType type)
    {
    }

    public void stop(AudioType type)
    {
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
