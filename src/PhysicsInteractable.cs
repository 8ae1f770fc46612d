/*
 * Pushes a rigidbody in the cursor's force direction whenever the mouse pointer enters its
 * collider. It fires OnPositionChanged once, after the object has ended up more than one unit from
 * where it started.
 */
using UnityEngine;
using UnityEngine.Events;

public class PhysicsInteractable : MonoBehaviour
{
    private Vector3 m_position;
    private bool m_positionChanged;
    [SerializeField]
    private Rigidbody m_rigidbody;
    [SerializeField]
    private float m_forceMultiplier;
    public UnityEvent OnPositionChanged;

    private void Awake()
    {
        // World position at Awake, used as the reference point for the one-unit distance test.
        m_position = transform.position;
    }

    private void OnMouseEnter()
    {
        ApplyForce();
    }

    private void ApplyForce()
    {
        if(CursorForce.Instance != null && m_rigidbody != null)
        {
            m_rigidbody.AddForce(CursorForce.Instance.ForceDirection * m_forceMultiplier);
        }

        // This is checked only on mouse enter, right after AddForce, which moves the body on a
        // later physics step. A push therefore registers on a later enter, and m_positionChanged
        // limits the event to a single firing.
        if(!m_positionChanged && Vector3.Distance(m_position, transform.position) > 1f)
        {
            m_positionChanged = true;
            OnPositionChanged.Invoke();
        }
    }
}
