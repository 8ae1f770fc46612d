/*
 * Runs one stage of the story: events at start and end, optional start and end timelines, and a
 * set of hotspots to clear. Start registers the beat with HotspotFinder and invokes OnStart. Each
 * hotspot clear arrives through OnHotspotCleared, and once every hotspot is cleared the beat ends
 * through EndSequence. Playing a timeline and ending the beat both wait while the narrative box is
 * in use. Update then runs the waiting steps on the first free frame. Finished timelines are
 * reported by the directors' stopped events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

public class StoryBeat : MonoBehaviour
{
    [SerializeField] private List<Hotspot> m_hotspots = new List<Hotspot>();
    private bool m_isCleared;
    private bool m_lookingForHotspots;

    public UnityEvent OnStart;

    public PlayableDirector m_startDirector;
    public UnityEvent OnStartTimelineFinished;
    public UnityEvent OnEnd;

    public PlayableDirector m_endDirector;
    public UnityEvent OnEndTimelineFinished;

    private bool m_waitingForStartDirector;
    private bool m_waitingForEndDirector;
    /// <summary>
    /// Deferred-work flags: set while the narrative box is busy and cleared by Update when it runs
    /// that step.
    /// </summary>
    private bool m_waitingForEndSequence;

    public bool IsLookingForHotspots => m_lookingForHotspots;
    public List<Hotspot> Hotspots => m_hotspots;
    public bool IsCleared => m_isCleared;

    /// <summary>
    /// Subscribed here and removed in OnDisable, so a disabled beat never handles director stops.
    /// </summary>
    private void OnEnable()
    {
        if (m_startDirector != null)
            m_startDirector.stopped += OnDirectorStopped;
        if (m_endDirector != null)
            m_endDirector.stopped += OnDirectorStopped;
    }

    private void OnDisable()
    {
        if (m_startDirector != null)
            m_startDirector.stopped -= OnDirectorStopped;
        if (m_endDirector != null)
            m_endDirector.stopped -= OnDirectorStopped;
    }

    private void Start()
    {
        // Every beat registers in its own Start and the finder keeps only the latest, so the
        // active beat is the last one to start.
        HotspotFinder.Instance.GetStoryBeat(this);
        OnStart.Invoke();
    }

    private void Update()
    {
        // Several deferred steps can run in the same frame, in this order: end timeline, end
        // sequence, start timeline.
        if (!NarrativeUI.Instance.IsInUse)
        {
            if (m_waitingForEndDirector)
            {
                m_waitingForEndDirector = false;
                StartEndingDirector();
            }

            if (m_waitingForEndSequence)
            {
                m_waitingForEndSequence = false;
                EndSequence();
            }

            if (m_waitingForStartDirector)
            {
                m_waitingForStartDirector = false;
                StartStartingDirector();
            }
        }
    }

    public void StartStartingDirector()
    {
        if (NarrativeUI.Instance.IsInUse)
        {
            m_waitingForStartDirector = true;
        }
        else
        {
            if (m_startDirector != null)
                m_startDirector.Play();
        }
    }

    public void StartLookingForHotspots()
    {
        // Only raises the flag that HotspotFinder and CursorStates read; clearing all the hotspots
        // does not lower it.
        m_lookingForHotspots = true;
    }

    public void EndLookingForHotspots()
    {
        m_lookingForHotspots = false;
    }

    public void OnHotspotCleared(Hotspot hotspot)
    {
        Debug.Log($"HOTSPOT CLEARED ON {gameObject}");
        // Marks the hotspot first so that CheckIfClear counts it in the next step.
        hotspot.SetCleared();

        // A beat with an empty hotspot list counts as clear on the first call.
        if (CheckIfClear())
        {
            Debug.Log($"ALL HOTSPOTS CLEARED ON {gameObject}");
            EndSequence();
        }
    }

    /// <summary>
    /// Invokes OnEnd immediately when the box is free; otherwise Update invokes it later.
    /// </summary>
    private void EndSequence()
    {
        Debug.Log($"END SEQUENCE {gameObject}");
        if (!NarrativeUI.Instance.IsInUse)
            OnEnd.Invoke();
        else
            m_waitingForEndSequence = true;
    }

    public void StartEndingDirector()
    {
        Debug.Log($"StartEndingDirector ON {gameObject}");
        if (!NarrativeUI.Instance.IsInUse)
        {
            if (m_endDirector != null)
                m_endDirector.Play();
        }
        else
        {
            Debug.Log($" - wait ON {gameObject}");
            m_waitingForEndDirector = true;
        }
    }

    /// <summary>
    /// One handler serves both directors and tells them apart by reference. If the same director is
    /// assigned to both fields, only OnStartTimelineFinished fires.
    /// </summary>
    private void OnDirectorStopped(PlayableDirector director)
    {
        if (director == m_startDirector)
        {
            OnStartTimelineFinished.Invoke();
        }
        else if (director == m_endDirector)
        {
            OnEndTimelineFinished.Invoke();
        }
    }

    /// <summary>
    /// Returns at the first uncleared hotspot and caches the result in m_isCleared for IsCleared.
    /// </summary>
    private bool CheckIfClear()
    {
        foreach (var hotspot in m_hotspots)
        {
            if (!hotspot.IsCleared)
            {
                m_isCleared = false;
                return false;
            }
        }

        m_isCleared = true;
        return true;
    }
}
