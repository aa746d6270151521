using UnityEngine;

public class FXManager : MonoBehaviour
{
    public static FXManager instance;

    public enum ParticleType
    {
        SandDust,
        ChangeGearDust,
        BrakeDust
    }

    public GameObject dustParticle;
    [HideInInspector]
    public bool isPlayingSandDust;
    [HideInInspector]
    public bool isPlayingBrakeDust;

    public void play(ParticleType type)
    {
    }

    public void stop(ParticleType type)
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
