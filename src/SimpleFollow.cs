/*
 * Keeps this object at a fixed offset from m_target, captured in Start. It follows by translation
 * only and never rotates.
 */
using UnityEngine;

public class SimpleFollow : MonoBehaviour
{
    [SerializeField]
    private Transform m_target;
    private Vector3 m_offset;

    void Start()
    {
        // Example: with this object at (0, 5, -10) and the target at the origin, the offset (0, 5,
        // -10) is kept as the target moves.
        m_offset = transform.position - m_target.position;
    }

    private void Update()
    {
        transform.position = m_target.position + m_offset;
    }
}
