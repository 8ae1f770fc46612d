/*
 * Moves one shared follow-target transform around a pond, and DuckController instances steer
 * toward it. Each LeanTween move to a random point inside the pond collider chains the next move
 * on completion, so the target keeps wandering. SetDestination and SetNextDestination cancel the
 * running tween before starting a new chain. Every target point takes its height from the parent
 * transform.
 */
using UnityEngine;

public class Ducks : MonoBehaviour
{
    [SerializeField] private Collider m_pondCollider;
    [SerializeField] private Transform m_ducksFollowTargetParent;
    [SerializeField] private Transform m_ducksFollowTarget;
    [SerializeField] private float m_movementTime;

    private void Start()
    {
        ChangeCommonDestination();
    }

    /// <summary>
    /// Self-chaining: the tween's completion calls this again, so one call from Start keeps the
    /// target moving without end.
    /// </summary>
    private void ChangeCommonDestination()
    {
        Vector3 targetPos = GetRandomPointInCollider();
        targetPos.y = m_ducksFollowTargetParent.position.y;


        LeanTween.move(m_ducksFollowTarget.gameObject, targetPos, m_movementTime).setOnComplete(ChangeCommonDestination);
    }

    /// <summary>
    /// Rejection sampling: it draws a point in the collider's bounding box and keeps it only when
    /// ClosestPoint returns the point unchanged, meaning the point lies inside the collider. On a
    /// miss it recurses, so a collider that fills little of its box costs many retries.
    /// </summary>
    private Vector3 GetRandomPointInCollider()
    {
        Vector3 point = new Vector3(
            Random.Range(m_pondCollider.bounds.min.x, m_pondCollider.bounds.max.x),
            Random.Range(m_pondCollider.bounds.min.y, m_pondCollider.bounds.max.y),
            Random.Range(m_pondCollider.bounds.min.z, m_pondCollider.bounds.max.z)
        );

        // This is an exact Vector3 comparison, which relies on ClosestPoint returning the same
        // point for inside positions.
        if (point != m_pondCollider.ClosestPoint(point))
            point = GetRandomPointInCollider();

        return point;
    }

    public void SetDestination(Vector3 dest)
    {
        // Cancels the running tween and holds the target at dest for one leg, then wanders on from
        // there.
        dest.y = m_ducksFollowTargetParent.position.y;
        LeanTween.cancel(m_ducksFollowTarget.gameObject);
        m_ducksFollowTarget.transform.position = dest;
        // The target is already at dest, so this tween only waits m_movementTime before the
        // wandering chain resumes.
        LeanTween.move(m_ducksFollowTarget.gameObject, dest, m_movementTime).setOnComplete(ChangeCommonDestination);
    }

    [ContextMenu("Next Dest")]
    public void SetNextDestination()
    {
        // Cancels the running tween so only one chain moves the target.
        LeanTween.cancel(m_ducksFollowTarget.gameObject);
        ChangeCommonDestination();
    }

    /// <summary>
    /// Draws where the shared target currently is, which the ducks sample around.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(m_ducksFollowTarget.position, 0.2f);
    }
}
