/*
 * Plays sound effects by AudioType, using the enum value as an index into a source array. play
 * stays silent while sound is off, but stop always runs.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    public AudioSource buttonPress;
    public AudioSource countDown321;
    public AudioSource countDownGo;
    public AudioSource shatu;
    public AudioSource coin;
    public AudioSource money;

    [HideInInspector]
    public bool isPlayingShatu;

    private AudioSource[] sources;

    public void play(AudioType type)
    {
        if (GameData.isSoundOn)
        {
            sources[(int)type].Play();
        }
    }

    public void stop(AudioType type)
    {
        sources[(int)type].Stop();
    }

    void Awake()
    {
        instance = this;
        // This order must match AudioType, because the enum value is the array index.
        sources = new AudioSource[] { buttonPress, countDown321, countDownGo, shatu, coin, money };
    }

    void OnDestroy()
    {
        instance = null;
    }
}
