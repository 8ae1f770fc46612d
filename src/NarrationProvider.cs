/*
 * Holds an ordered list of dialogue bubbles and feeds them to the single NarrativeUI box.
 * StartNarrative hands this provider to the box when it is free; otherwise it sets a flag that
 * Update polls until the box is free. The box pulls bubbles one at a time through GetNextBubble
 * and calls EndNarrative when none are left. EndNarrative reselects the car Morty and raises
 * OnNarrationEnd. The read index only moves forward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NarrationProvider : MonoBehaviour
{
    [System.Serializable]
    public struct NarrativeBubble
    {
        /// <summary>
        /// NarrativeUI reads this asset's fields for every bubble, so it must be assigned.
        /// </summary>
        public CharacterData Character;
        [TextArea]
        public string BubbleText;
        public string ReactionText;

        public AudioClip AudioClip;
        public float AudioDelay;
        public UnityEvent OnBubbleEvent;
    }

    [SerializeField] private List<NarrativeBubble> m_narrativeBubbles = new List<NarrativeBubble>();
    /// <summary>
    /// When set, it is passed to MortyManager.Instance.SelectMorty just before the box opens.
    /// </summary>
    [SerializeField] private GameObject m_mortyOfChoice;

    public UnityEvent OnNarrationEnd;

    [SerializeField] private bool m_startOnEnable;


    /// <summary>
    /// Never reset, so starting again after the list has run out makes the box close at once and
    /// raise OnNarrationEnd again.
    /// </summary>
    private int m_nextBubble;
    private bool m_waitingForNarative;

    private void OnEnable()
    {
        if (m_startOnEnable)
            StartNarrative();
    }

    /// <summary>
    /// Polls each frame, so a queued narration starts on the first frame after the box frees up.
    /// </summary>
    private void Update()
    {
        if (m_waitingForNarative && NarrativeUI.Instance != null && !NarrativeUI.Instance.IsInUse)
        {
            m_waitingForNarative = false;
            StartNarrative();
        }
    }

    public void StartNarrative()
    {
        if (NarrativeUI.Instance != null && !NarrativeUI.Instance.IsInUse)
        {
            if (m_mortyOfChoice != null)
            {
                MortyManager.Instance.SelectMorty(m_mortyOfChoice);
            }

            NarrativeUI.Instance.StartNarrative(this);
        }
        else
        {
            // Also queued when NarrativeUI.Instance is null, until Update finds a free box.
            m_waitingForNarative = true;
        }
    }

    public bool GetNextBubble(out NarrativeBubble bubble)
    {
        // Assigned first because an out parameter must be set on every path, including the false
        // return.
        bubble = new NarrativeBubble();

        if (m_nextBubble >= m_narrativeBubbles.Count)
        {
            return false;
        }

        bubble = m_narrativeBubbles[m_nextBubble];
        m_nextBubble++;
        return true;
    }

    /// <summary>
    /// NarrativeUI clears its provider before calling this, so OnNarrationEnd listeners can start
    /// another narration at once.
    /// </summary>
    public void EndNarrative()
    {
        MortyManager.Instance.SelectCarMorty();
        OnNarrationEnd.Invoke();
    }
}
