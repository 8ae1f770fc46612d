/*
 * Picks the OS cursor texture from a five-value state. Every frame it sets the eye cursor while
 * HotspotFinder is looking for hotspots and the narrative box is idle, and the normal cursor
 * otherwise. SetCursor only changes the texture when the state differs, unless it is forced.
 * DefaultExecutionOrder(100) makes this Update run after scripts with default order.
 */
using UnityEngine;

[DefaultExecutionOrder(100)]
public class CursorStates : MonoBehaviour
{
    [SerializeField] private Texture2D m_normal;
    [SerializeField] private Texture2D m_eye;
    [SerializeField] private Texture2D m_hand;
    [SerializeField] private Texture2D m_hold;
    public State m_state;
    /// <summary>
    /// Mirrors m_state, which SetCursor keeps equal to the last texture applied.
    /// </summary>
    public State CurrentState => m_state;

    public enum State
    {
        NORMAL,
        EYE,
        HAND,
        HOLD,
        HIDDEN
    }

    private void Start()
    {
        // m_state starts as NORMAL, the enum's first value, so an unforced call here would return
        // early and never apply the texture.
        SetCursor(State.NORMAL, true);
    }

    private void Update()
    {
        // Any HAND, HOLD or HIDDEN state set elsewhere lasts only until this runs, because it
        // chooses EYE or NORMAL on every frame.
        if (HotspotFinder.Instance.LookingForHotspots && !NarrativeUI.Instance.IsInUse)
            SetCursor(State.EYE);
        else
            SetCursor(State.NORMAL);
    }

    public void SetCursor(State state, bool force = false)
    {
        if (state == m_state && !force) return;

        m_state = state;

        switch (state)
        {
            case State.NORMAL:
                Cursor.SetCursor(m_normal, Vector2.zero, CursorMode.Auto);
                break;
            case State.EYE:
                // Centers the hotspot on the eye texture using integer division, for example a
                // 33x33 texture gives (16,16).
                Cursor.SetCursor(m_eye, new Vector2(m_eye.width / 2, m_eye.height / 2), CursorMode.Auto);
                break;
            case State.HAND:
                Cursor.SetCursor(m_hand, Vector2.zero, CursorMode.Auto);
                break;
            case State.HOLD:
                Cursor.SetCursor(m_hold, Vector2.zero, CursorMode.Auto);
                break;
            case State.HIDDEN:
                // A null texture makes Unity show the system default cursor.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                break;
            default:
                break;
        }
    }
}
