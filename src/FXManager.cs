/*
 * Toggles three particle objects by ParticleType, whose order matches the particles array. Awake
 * sets them all inactive. After every change the sand and brake dust flags are read back from the
 * objects.
 */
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
    public GameObject changeGearDust;
    public GameObject brakeDust;
    [HideInInspector]
    public bool isPlayingSandDust;
    [HideInInspector]
    public bool isPlayingBrakeDust;

    private GameObject[] particles;

    public void play(ParticleType type)
    {
        setPlaying(type, true);
    }

    public void stop(ParticleType type)
    {
        setPlaying(type, false);
    }

    void setPlaying(ParticleType type, bool isPlaying)
    {
        particles[(int)type].SetActive(isPlaying);
        isPlayingSandDust = dustParticle.active;
        isPlayingBrakeDust = brakeDust.active;
    }

    void Awake()
    {
        instance = this;
        // This order must follow ParticleType, because play and stop index by it.
        particles = new GameObject[] { dustParticle, changeGearDust, brakeDust };
        foreach (GameObject particle in particles)
        {
            particle.SetActive(false);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
