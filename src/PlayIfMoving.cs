/*
 * Plays driving audio on a moving object. Moving more than m_minSpeed between frames fades in the
 * continuous loop and plays the optional starting sound. Stopping fades the loop out while the
 * optional stopping sound fades in. Awake stores each source's inspector volume as its fade-in
 * target. The m_isFadingIn and m_isFadingOut flags, cleared by tween callbacks, stop Update from
 * restarting a fade that is already running.
 */
using UnityEngine;

public class PlayIfMoving : MonoBehaviour
{
    [SerializeField]
    private AudioSource m_drivingContinuousAudio;
    [SerializeField]
    private AudioSource m_startingAudio;
    [SerializeField]
    private AudioSource m_stoppingAudio;

    [SerializeField]
    private float m_minSpeed;
    [SerializeField]
    private float m_fadeTime = 3f;
    private float m_originalVolumeDriving;
    private float m_originalVolumeStarting;
    private float m_originalVolumeStopping;
    private bool m_isFadingIn = false;
    private bool m_isFadingOut = false;

    /// <summary>
    /// This starts at zero, so on the first frame an object placed far from the origin counts as
    /// moving.
    /// </summary>
    private Vector3 m_lastPosition;

    private void Awake()
    {
        if (m_startingAudio != null)
        {
            m_originalVolumeStarting = m_startingAudio.volume;
        }
        if (m_stoppingAudio != null)
        {
            m_originalVolumeStopping = m_stoppingAudio.volume;
        }
        if (m_drivingContinuousAudio != null)
        {
            m_originalVolumeDriving = m_drivingContinuousAudio.volume;
        }
    }
    void Update()
    {
        // The distance is per frame, not per second. Example: with m_minSpeed 0.01, moving 0.02
        // units this frame counts as driving.
        if (Vector3.Distance(m_lastPosition, transform.position) > m_minSpeed)
        {
            if (m_drivingContinuousAudio.isPlaying == false && !m_isFadingIn)
            {
                StartPlayingWithFade(m_drivingContinuousAudio);
                // The starting sound plays at its current volume without a fade.
                if (m_startingAudio != null)
                    m_startingAudio.Play();
            }
        }
        else if (m_drivingContinuousAudio.isPlaying && !m_isFadingOut)
        {
            // Ends an unfinished fade-in, so it neither fights the fade-out nor clears
            // m_isFadingIn early.
            LeanTween.cancel(gameObject);
            if (m_stoppingAudio != null)
                StartPlayingWithFade(m_stoppingAudio);
            StopPlayingWithFade(m_drivingContinuousAudio);
        }

        // Updated every frame, so the test compares consecutive frames only.
        m_lastPosition = transform.position;
    }

    void StartPlayingWithFade(AudioSource source)
    {
        m_isFadingIn = true;
        // Example: passing m_stoppingAudio picks m_originalVolumeStopping, and any source other
        // than the starting and stopping ones gets the driving volume.
        float targetVolume = (source == m_startingAudio ? m_originalVolumeStarting : (source == m_stoppingAudio ? m_originalVolumeStopping : m_originalVolumeDriving));
        source.Play();
        source.volume = 0;
        // The tween is tied to gameObject, which is what lets LeanTween.cancel(gameObject) in
        // Update end it.
        LeanTween.value(gameObject, 0, targetVolume, m_fadeTime)
            .setOnUpdate((float value) => source.volume = value)
            .setOnComplete(() => m_isFadingIn = false);
    }

    void StopPlayingWithFade(AudioSource source)
    {
        m_isFadingOut = true;
        // Fading from the current volume means an interrupted fade-in goes down from the level it
        // had reached.
        LeanTween.value(gameObject, source.volume, 0, m_fadeTime)
            .setOnUpdate((float value) => source.volume = value)
            .setOnComplete(() =>
            {
                // Stop comes only at the end, so isPlaying stays true for the whole fade and
                // Update cannot restart the loop until it finishes.
                source.Stop();
                m_isFadingOut = false;
            });
    }
}
