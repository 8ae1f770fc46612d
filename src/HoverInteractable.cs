/*
 * Exposes one UnityEvent and invokes it when Interact is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class HoverInteractable : MonoBehaviour
{
    public UnityEvent InteractEvent;

    public void Interact()
    {
        InteractEvent.Invoke();
    }
}
