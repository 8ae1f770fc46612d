/*
 * Trigger volume that sends the ducks to whatever entered it and spawns an optional effect at that
 * spot for m_effectLifetime seconds.
 */
using UnityEngine;

public class DucksTriggerEnter : MonoBehaviour
{
    public Ducks m_ducks;
    public GameObject m_effectPrefab;
    public float m_effectLifetime = 4;

    private void OnTriggerEnter(Collider other)
    {
        // Uses the entering collider's transform position; Ducks then replaces the height with its
        // own.
        m_ducks.SetDestination(other.transform.position);

        if (m_effectPrefab != null)
        {
            var go = Instantiate(m_effectPrefab);
            go.transform.position = other.transform.position;
            Destroy(go, m_effectLifetime);
        }
    }
}
