/*
 * Waits m_delay seconds after Activate and then sets every listed GameObject active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayActivation : MonoBehaviour
{
    [SerializeField] private float m_delay;
    [SerializeField] private List<GameObject> m_objects = new List<GameObject>();


    public void Activate()
    {
        // Each call starts its own coroutine, so calling it repeatedly reactivates the list once
        // per call.
        StartCoroutine(Wait(true));
    }

    private IEnumerator Wait(bool active)
    {
        yield return new WaitForSeconds(m_delay);

        foreach (var go in m_objects)
        {
            // A null entry in the list would throw here and stop the rest of the loop.
            go.SetActive(active);
        }
    }
}
