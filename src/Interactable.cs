/*
 * Highlights an object by moving it to PlayerControls.HighlightLayer while it is focused, restores
 * the layer it had in Awake when focus ends, and invokes OnInteract on Interact.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    public UnityEvent OnInteract;
    private int m_defaultLayer;

    private void Awake()
    {
        // Read once, so a layer set elsewhere after Awake is undone by the next unfocus.
        m_defaultLayer = gameObject.layer;
    }

    public virtual void FocusInteractable(bool focus)
    {
        if (focus)
            gameObject.layer = PlayerControls.HighlightLayer;
        else
            gameObject.layer = m_defaultLayer;
    }

    /// <summary>
    /// Virtual, so subclasses can replace or extend what happens before the event fires.
    /// </summary>
    public virtual void Interact()
    {
        OnInteract.Invoke();
    }
}
