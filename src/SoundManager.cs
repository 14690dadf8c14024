/*
 * Plays the game's sound effects from AudioSources the scene wires in; Awake publishes the
 * component as the static instance.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource m_swipeSource;
    public AudioSource m_swipeDisableSource;
    public AudioSource[] m_mergeSources;

    void Awake()
    {
        instance = this;
    }

    public void effect_swipeSource()
    {
        m_swipeSource.Play();
    }

    public void effect_swipeSourceDisable()
    {
        m_swipeDisableSource.Play();
    }

    //合并音效随着前面的合并次数变化，循环
    public void effect_mergeSource(int round)
    {
        // With three sources, round 4 plays source 1.
        m_mergeSources[round % m_mergeSources.Length].Play();
    }
}
