/*
 * Displays one narration at a time for a NarrationProvider. StartNarrative shows the box and
 * claims it, and each ProgressNarrative call shows the provider's next bubble or closes the box
 * when none are left. A bubble sets the name, text, colors, portrait and reply text, plays its
 * audio at once or after a delay, and invokes its event. IsInUse is true while a provider is held,
 * and other classes defer their work until it is false.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NarrativeUI : MonoBehaviour
{
    public static NarrativeUI Instance;
    [SerializeField] private TMP_Text m_characterName;
    [SerializeField] private TMP_Text m_bubbleText;
    [SerializeField] private Image m_image;
    [SerializeField] private TMP_Text m_continueButtonText;
    [SerializeField] private AudioSource m_audioSource;
    /// <summary>
    /// Used across the scene as the busy flag for deferring narration, timelines and story-beat
    /// endings.
    /// </summary>
    public bool IsInUse => m_provider != null;

    public NarrationProvider m_provider;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
        // The box starts hidden; Instance is set first, so it can still be found while inactive.
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Does not check IsInUse, so a direct call replaces the current provider without ending it.
    /// </summary>
    public void StartNarrative(NarrationProvider provider)
    {
        gameObject.SetActive(true);
        m_provider = provider;
        ProgressNarrative();
    }

    public void ProgressNarrative()
    {
        // Needs a provider, so it must be called only between StartNarrative and CloseNarrative.
        if (m_provider.GetNextBubble(out NarrationProvider.NarrativeBubble bubble))
            ShowBubble(bubble);
        else
            CloseNarrative();
    }

    private void ShowBubble(NarrationProvider.NarrativeBubble bubble)
    {
        // Cancels a delayed clip from the previous bubble so that it cannot play over this bubble.
        StopAllCoroutines();

        m_characterName.text = bubble.Character.CharacterName;
        m_characterName.color = bubble.Character.CharacterNameColor;

        m_bubbleText.text = bubble.BubbleText;
        m_bubbleText.color = bubble.Character.CharacterTextColor;

        m_image.sprite = bubble.Character.CharacterImage;
        m_continueButtonText.text = bubble.ReactionText;

        if (bubble.AudioClip != null)
        {
            if (bubble.AudioDelay <= 0)
                PlayAudio(bubble.AudioClip);
            else
                StartCoroutine(WaitForAudio(bubble.AudioClip, bubble.AudioDelay));
        }
        // The event runs after the UI is filled in, so listeners see the new bubble on screen.
        if (bubble.OnBubbleEvent is not null)
            bubble.OnBubbleEvent.Invoke();
    }

    private IEnumerator WaitForAudio(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayAudio(clip);
    }

    private void PlayAudio(AudioClip clip)
    {
        // Stopping first cuts off the previous bubble's clip before the new one starts.
        m_audioSource.Stop();
        m_audioSource.clip = clip;
        m_audioSource.Play();
    }

    private void CloseNarrative()
    {
        var prov = m_provider;

        // Cleared before EndNarrative so that IsInUse is false when the provider's end listeners
        // run. Deactivating the object also stops any pending audio coroutine.
        m_provider = null;

        gameObject.SetActive(false);
        prov.EndNarrative();
    }
}
