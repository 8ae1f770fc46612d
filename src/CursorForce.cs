/*
 * Tracks the direction the mouse cursor moves over scene colliders. Each physics step casts a ray
 * from the main camera through the mouse, finds the hit point and stores the unit step from the
 * previous point. ForceDirection scales that step and returns zero while PlayerControls reports
 * its controls inactive.
 */
using UnityEngine;

public class CursorForce : MonoBehaviour
{
    public static CursorForce Instance;
    [SerializeField] private float m_directionMultiplier = 1f;
    [SerializeField] private Transform m_tempCursor;
    public Vector3 m_movementDirection = Vector3.zero;
    private Vector3 m_lastPosition = Vector3.zero;
    /// <summary>
    /// Its magnitude is either m_directionMultiplier or zero, since the stored direction is
    /// normalized or zero.
    /// </summary>
    public Vector3 ForceDirection => PlayerControls.ControlsActive ? m_movementDirection * m_directionMultiplier : Vector3.zero;
    public float LastVelocity => ForceDirection.magnitude;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        m_lastPosition = GetAimPosition();
    }

    private void FixedUpdate()
    {
        var endPos = GetAimPosition();

        // An unchanged position gives a zero vector, because normalizing Vector3.zero returns
        // zero.
        m_movementDirection = (endPos - m_lastPosition).normalized;

        m_lastPosition = endPos;

        if (m_tempCursor != null)
            m_tempCursor.position = m_lastPosition;
    }

    /// <summary>
    /// A ray that hits nothing within 500 units yields the world origin, so leaving the colliders
    /// reads as a step toward the origin.
    /// </summary>
    Vector3 GetAimPosition()
    {
        Vector3 currentPosition = Vector3.zero;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 500f))
        {
            currentPosition = hit.point;
        }

        return currentPosition;
    }
}
