/*
 * Marks a spot that HotspotFinder measures against and StoryBeat clears. It holds cleared and
 * visible flags and raises OnHotspotCleared when it is cleared.
 */
using UnityEngine;
using UnityEngine.Events;

public class Hotspot : MonoBehaviour
{
    [SerializeField] private Transform m_hotspotCenter;
    public bool m_isCleared = false;
    public bool m_isVisible = true;
    public UnityEvent OnHotspotCleared;
    public bool IsCleared => m_isCleared;
    public bool IsVisible => m_isVisible;
    /// <summary>
    /// Requires m_hotspotCenter to be assigned; HotspotFinder projects this point to the screen.
    /// </summary>
    public Vector3 Center => m_hotspotCenter.position;


    public void SetCleared()
    {
        // Not guarded, so each call reinvokes OnHotspotCleared even when it is already cleared.
        m_isCleared = true;
        OnHotspotCleared.Invoke();
    }

    public void SetVisible()
    {
        m_isVisible = true;
    }

    public void SetInvisible()
    {
        m_isVisible = false;
    }
}
