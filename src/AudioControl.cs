/*
 * Registers itself in The on Awake, then plays the cheer or boo clip through one shared source
 * after each claim.
 */
using UnityEngine;

public class AudioControl : MonoBehaviour
{
    public AudioClip booClip;
    public AudioClip thatsWhatSheSaidClip;

    public AudioSource effectSource;
    void Awake()
    {
        The.audioControl = this;
    }
    public void PlayWin()
    {
        effectSource.PlayOneShot(thatsWhatSheSaidClip);
    }
    public void PlayBoo()
    {
        effectSource.PlayOneShot(booClip);
    }
}
