/*
 * Each frame while HotspotFinder reports it is looking for hotspots, casts a ray from the main
 * camera through the mouse for up to 500 units against m_mask. A hit stores the point in
 * MousePosition, triggers any HoverInteractable on the collider, and keeps exactly one focused
 * Interactable. Focus moves by calling FocusInteractable(false) on the old target before
 * FocusInteractable(true) on the new one. A miss, or a collider with no Interactable, clears
 * focus. Awake sets the singleton and turns the HighlightLayer name into a layer index.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerControls : MonoBehaviour
{
    public static PlayerControls Instance;

    public static bool ControlsActive
    {
        get
        {
            // Reading this needs HotspotFinder.Instance to be set, or the property access fails.
            return HotspotFinder.Instance.LookingForHotspots;
        }
    }
    public static Vector3 MousePosition;
    public static int HighlightLayer;

    [SerializeField]
    private LayerMask m_mask;
    [SerializeField]
    private Interactable m_focusedInteractable;
    [SerializeField]
    private string m_highlightLayer;
    [SerializeField]
    private bool m_allowInputOnStart;

    public Interactable Focus
    {
        get
        {
            return m_focusedInteractable;
        }
    }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Returning here stops a duplicate from replacing Instance or HighlightLayer.
            Destroy(this);
            return;
        }
        Instance = this;

        // Unity's NameToLayer returns -1 for a name that matches no layer.
        HighlightLayer = LayerMask.NameToLayer(m_highlightLayer);
    }

    // Update is called once per frame
    void Update()
    {
        // While controls are inactive, the current focus is kept rather than cleared.
        if (ControlsActive)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 500, m_mask))
            {
                MousePosition = hit.point;

                if (hit.collider.TryGetComponent(out HoverInteractable hover))
                {
                    // Interact runs on every frame that the cursor stays over the hover target.
                    hover.Interact();
                }

                if (hit.collider.TryGetComponent(out Interactable interactable))
                {
                    if (m_focusedInteractable != null && m_focusedInteractable != interactable)
                    {
                        m_focusedInteractable.FocusInteractable(false);
                        m_focusedInteractable = null;
                    }
                    m_focusedInteractable = interactable;
                    // This is called every frame, even for an unchanged target, so implementers
                    // must tolerate repeat calls, as InventorySlot does with m_isUp.
                    m_focusedInteractable.FocusInteractable(true);
                }
                else
                {
                    if (m_focusedInteractable != null)
                    {
                        m_focusedInteractable.FocusInteractable(false);
                        m_focusedInteractable = null;
                    }
                }
            }
            else if (m_focusedInteractable != null)
            {
                m_focusedInteractable.FocusInteractable(false);
                m_focusedInteractable = null;
            }
        }
    }
}
