/*
 * Raises and tilts a slot's image while it has the player's focus, and lowers it again when focus
 * leaves. Awake takes the rest position from the slot's own transform and sets a raised position
 * m_yOffset above it. FocusInteractable switches between the two through SetUp and SetDown, which
 * snap the image at once and keep m_isUp in step. MoveUp and MoveDown make the same change as
 * LeanTween animations over m_moveTime. Each first snaps to the opposite pose, so the tween always
 * starts from a known place.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventorySlot : Interactable
{
    [SerializeField]
    private Image m_image;
    [SerializeField]
    private float m_moveTime;
    [SerializeField]
    private float m_yOffset;
    [SerializeField]
    private float m_rotation;

    [SerializeField]
    private Button m_button;

    private Vector3 m_upPosition;
    private Vector3 m_downPosition;
    /// <summary>
    /// PlayerControls calls FocusInteractable(true) every frame while the cursor stays on the slot,
    /// and this flag stops those repeat calls from snapping the image again.
    /// </summary>
    private bool m_isUp;

    private void Awake()
    {
        m_downPosition = this.transform.position;
        // Example: a slot at y = 2 with m_yOffset 0.5 gives a raised y of 2.5.
        m_upPosition = this.transform.position + new Vector3(0f, m_yOffset, 0f);
    }

    private void Start()
    {
        SetDown();
        m_isUp = false;
    }
    public override void Interact()
    {
        base.Interact();
    }

    public override void FocusInteractable(bool focus)
    {
        if (focus)
        {
            if (m_isUp == false)
            {
                SetUp();
            }
        }
        else
        {
            if (m_isUp)
            {
                SetDown();
            }
        }
    }

    private void MoveDown()
    {
        SetUp();

        LeanTween.moveLocal(m_image.gameObject, m_downPosition, m_moveTime).setEaseOutCirc();
        // Turning by -m_rotation undoes the tilt that SetUp just applied, so the image ends level.
        LeanTween.rotateAroundLocal(m_image.gameObject, Vector3.forward, -m_rotation, m_moveTime).setEaseOutCirc();
        m_isUp = false;
    }

    private void MoveUp()
    {
        SetDown();

        LeanTween.moveLocal(m_image.gameObject, m_upPosition, m_moveTime).setEaseOutCirc();
        LeanTween.rotateAroundLocal(m_image.gameObject, Vector3.forward, m_rotation, m_moveTime).setEaseOutCirc();
        m_isUp = true;
    }

    private void SetDown()
    {
        m_image.transform.position = m_downPosition;
        m_image.transform.rotation = Quaternion.identity;
        m_isUp = false;
    }

    private void SetUp()
    {
        m_image.transform.position = m_upPosition;
        // The tilt is absolute rather than added, and SetDown resets it to identity, so repeated
        // focus changes never build up rotation.
        m_image.transform.rotation = Quaternion.Euler(0f, 0f, m_rotation);
        m_isUp = true;
    }
}
