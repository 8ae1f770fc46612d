/*
 * Spawns a prefab at this object's position when asked, at most once per m_minSpawnInterval
 * seconds, and destroys it after m_lifeTime.
 */
using UnityEngine;

public class EffectSpawner : MonoBehaviour
{
    [SerializeField] private GameObject m_prefab;
    [SerializeField] private float m_lifeTime;
    [SerializeField] private float m_minSpawnInterval = 2;

    /// <summary>
    /// Starting at 1 delays the first spawn: with the default interval of 2, Time.time must exceed
    /// 3.
    /// </summary>
    private float m_spawnTime = 1;

    public void SpawnPrefab()
    {
        // A strict comparison, so a call exactly m_minSpawnInterval seconds after the last spawn
        // is still refused.
        if (Time.time - m_spawnTime > m_minSpawnInterval)
        {
            GameObject go = Instantiate(m_prefab);
            go.transform.position = transform.position;
            Destroy(go, m_lifeTime);
            m_spawnTime = Time.time;
        }


    }
}
