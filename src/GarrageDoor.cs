/*
 * Opens and closes a door by tweening its parent's x scale between 0.1 and the scale read in
 * Awake. Calls made during a move are ignored. OnGarageClosed fires only after a closing move
 * finishes.
 */
using UnityEngine;
using UnityEngine.Events;

public class GarrageDoor : MonoBehaviour
{
    [SerializeField] private GameObject m_garrageDoorParent;
    [SerializeField] private float m_garrageDoorMovementTime;
    private bool m_isMoving;
    private bool m_isOpen;
    /// <summary>
    /// Only the x component is stored, because only scaleX is tweened.
    /// </summary>
    private float m_originalScale;
    public bool Open => m_isOpen;

    public UnityEvent OnGarageClosed;

    private void Awake()
    {
        m_originalScale = m_garrageDoorParent.transform.localScale.x;
    }

    public void ToggleGarrageDoor()
    {
        MoveGarrageDoor(!m_isOpen);
    }

    private void MoveGarrageDoor(bool open)
    {
        // A toggle during motion is dropped, not queued, so m_isOpen never changes mid-tween.
        if (m_isMoving)
            return;

        // The open flag flips at the start of the move, so Open reports the target state while the
        // door is still moving.
        m_isOpen = open;
        m_isMoving = true;
        LeanTween.scaleX(m_garrageDoorParent, open ? 0.1f : m_originalScale, m_garrageDoorMovementTime).setEaseInOutSine().setOnComplete(OnGarrageDoorFinished);
    }

    private void OnGarrageDoorFinished()
    {
        m_isMoving = false;
        // OnGarageClosed fires after the tween completes, not when the close begins.
        if (!m_isOpen)
            OnGarageClosed.Invoke();
    }
}
