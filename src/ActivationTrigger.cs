/*
 * Relays enabling and disabling of this component or its GameObject to two inspector-wired
 * UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Each callback invokes its event with no check, so both events must exist; Unity creates
/// serialized UnityEvents for scene objects.
/// </summary>
public class ActivationTrigger : MonoBehaviour
{
    public UnityEvent EnableEvent;
    public UnityEvent DisableEvent;

    private void OnEnable()
    {
        EnableEvent.Invoke();
    }

    private void OnDisable()
    {
        DisableEvent.Invoke();
    }
}
