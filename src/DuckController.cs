/*
 * Steers a NavMesh agent that follows a shared target point and runs from the cursor. Update first
 * finishes any flight in progress. Otherwise it flees when the cursor is close and inside the view
 * angle, or picks a new random point near the follow target when it has no goal, has arrived or
 * has stalled. Positions are snapped onto the NavMesh with SamplePosition. A Vector3.zero goal
 * means that no goal is set.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class DuckController : MonoBehaviour
{
    [SerializeField] private NavMeshAgent m_agent;
    [SerializeField] private float m_viewAngle;
    [SerializeField] private float m_runawayDistance;
    [SerializeField] private Transform m_followTarget;
    public float m_avoidCursorDistance = 3;
    private Vector3 m_destination;
    /// <summary>
    /// Set by AvoidCursor and reset to zero once the flight ends; while it is nonzero, Update skips
    /// all other steering.
    /// </summary>
    private Vector3 m_runawayDestination;

    private void Start()
    {
        m_agent.areaMask = NavMesh.AllAreas;

        // An agent spawned off the mesh is warped to the nearest mesh point within 100 units; if
        // none is found it stays off.
        if (!m_agent.isOnNavMesh)
            if (NavMesh.SamplePosition(m_agent.transform.position, out NavMeshHit hit, 100f, NavMesh.AllAreas))
                m_agent.Warp(hit.position);
    }

    private void Update()
    {
        if (m_runawayDestination != Vector3.zero)
        {
            // A flight ends on coming within 1 unit or on slowing below 0.1, so a blocked agent
            // gives up rather than waiting.
            if (Vector3.Distance(transform.position, m_runawayDestination) < 1f || m_agent.velocity.magnitude < 0.1)
                m_runawayDestination = Vector3.zero;
            else
                return;
        }

        float distanceToCursor = Vector3.Distance(transform.position, PlayerControls.MousePosition);
        // Vector3.Angle is unsigned and runs from 0 to 180, so m_viewAngle is a half-width on
        // either side of forward.
        float angleToCursor = Vector3.Angle(transform.forward, PlayerControls.MousePosition - transform.position);

        if (distanceToCursor < m_avoidCursorDistance && angleToCursor < m_viewAngle)
        {
            AvoidCursor();
        }
        else if (m_destination == Vector3.zero || Vector3.Distance(transform.position, m_destination) < 1f || m_agent.velocity.magnitude < 0.1)
        {
            FollowTarget();
        }
    }

    private void FollowTarget()
    {
        // The integer overload of Random.Range excludes its maximum, so each offset is one of -2,
        // -1, 0 or 1.
        Vector3 randomPointInQuad = new Vector3(UnityEngine.Random.Range(-2, 2), 0, UnityEngine.Random.Range(-2, 2));

        // When sampling fails m_destination keeps its old value, and Update tries again on a later
        // frame.
        if (m_agent.isOnNavMesh)
            if (NavMesh.SamplePosition(m_followTarget.position + randomPointInQuad, out NavMeshHit hit, 3, NavMesh.AllAreas))
            {
                m_destination = hit.position;
                m_agent.SetDestination(m_destination);
            }
    }

    private void AvoidCursor()
    {
        // Scales the cursor-to-duck vector from the duck's own position, e.g. offset (1,0,2) and
        // distance 3 give the duck's position plus (3,0,6).
        m_runawayDestination = transform.position + (transform.position - PlayerControls.MousePosition) * m_runawayDistance;

        // When sampling fails the runaway point stays set without moving the agent, so Update
        // waits until velocity falls below 0.1.
        if (NavMesh.SamplePosition(m_runawayDestination, out NavMeshHit hit, 3, NavMesh.AllAreas))
        {
            m_agent.SetDestination(hit.position);
        }
    }

    /// <summary>
    /// Unlike FollowTarget it does not check isOnNavMesh and samples within 5 units. It sets
    /// m_destination, so Update treats this as the current goal.
    /// </summary>
    public void SetDestination(Vector3 dest)
    {
        Vector3 randomPointInQuad = new Vector3(UnityEngine.Random.Range(-2, 2), 0, UnityEngine.Random.Range(-2, 2));

        if (NavMesh.SamplePosition(dest + randomPointInQuad, out NavMeshHit hit, 5, NavMesh.AllAreas))
        {
            m_destination = hit.position;
            m_agent.SetDestination(hit.position);
        }
    }

    /// <summary>
    /// Red marks an active runaway point and yellow marks the follow goal; a zero goal draws at the
    /// origin.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (m_runawayDestination != Vector3.zero)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(m_runawayDestination, 1);
        }
        else
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(m_destination, 1);
        }
    }
}
