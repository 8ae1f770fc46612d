/*
 * Plays the audio source while any listed StoryBeat is active and enabled. Once none is, it stops
 * the audio and deactivates its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryAudio : MonoBehaviour
{
    [SerializeField]
    private List<StoryBeat> m_behaviours = new List<StoryBeat>();
    [SerializeField]
    private AudioSource m_audioSource;

    private void Update()
    {
        foreach(StoryBeat b in m_behaviours)
        {
            if(b.isActiveAndEnabled)
            {
                if(m_audioSource.isPlaying == false)
                {
                    m_audioSource.Play();
                }
                // Returning here skips the stop step for as long as any beat is active.
                return;
            }
        }

        // If the audio was never playing, nothing happens and the check repeats next frame.
        if(m_audioSource.isPlaying)
        {
            Debug.Log("Stop audio " + m_audioSource.clip.name);
            m_audioSource.Stop();
            // Deactivating the object halts Update, so the stop happens only once.
            this.gameObject.SetActive(false);
        }
    }
}
