/*
 * Lets the player grab an object, drag it with the mouse, and drop it under gravity. The first
 * OnPickup call starts the hold, making the rigidbody kinematic and noting the object's screen
 * depth. Later calls while held move the object to the cursor at that depth, so callers keep
 * calling OnPickup during a drag. A drop comes from OnDrop or from losing focus, and the first
 * drop fires OnFirstPickUp.
 */
using UnityEngine;
using UnityEngine.Events;

public class Pickable : Interactable
{
    [SerializeField]
    private Rigidbody m_rigidBody;
    [SerializeField]
    private Vector3 m_pickupOffset = Vector3.zero;
    public UnityEvent OnFirstPickUp;
    /// <summary>
    /// Public copy of m_isPickedUp, set and cleared alongside it.
    /// </summary>
    public bool PickedUp = false;

    private bool m_isPickedUp = false;
    private bool m_wasPickedUp = false;
    private float m_zDistanceToCamera;

    public override void FocusInteractable(bool focus)
    {
        base.FocusInteractable(focus);
        // Dropping on focus loss keeps a held object from staying kinematic once the cursor leaves
        // it.
        if (!focus && m_isPickedUp)
        {
            this.OnDrop();
        }
    }

    public void OnPickup()
    {
        if (!m_isPickedUp)
        {
            m_isPickedUp = true;
            PickedUp = true;
            if (m_rigidBody != null)
                m_rigidBody.isKinematic = true;
            else
                Debug.LogError("missing rb on " + gameObject, gameObject);
            // The screen point's z is the distance in front of the camera, and reusing it keeps
            // the object at a constant depth while dragged.
            m_zDistanceToCamera = Camera.main.WorldToScreenPoint(this.transform.position).z;
        }
        else
        {
            this.MoveObjectWithCursor();
        }
    }

    private void MoveObjectWithCursor()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_zDistanceToCamera);
        // Example: an offset of (0, 0.5, 0) keeps the object half a unit above the cursor's world
        // point.
        transform.position = Camera.main.ScreenToWorldPoint(mousePos) + m_pickupOffset;
    }

    public void OnDrop()
    {
        if (m_isPickedUp)
        {
            Debug.Log("Drop " + gameObject, gameObject);
            m_isPickedUp = false;
            PickedUp = false;
            m_rigidBody.isKinematic = false;
            m_rigidBody.useGravity = true;
            // m_wasPickedUp makes OnFirstPickUp fire on the first drop only.
            if (!m_wasPickedUp)
            {
                m_wasPickedUp = true;
                OnFirstPickUp.Invoke();
            }
        }
    }

}
