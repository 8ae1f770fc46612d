/*
 * Drives the hotspot search for the active StoryBeat. While that beat is looking for hotspots, it
 * finds the nearest uncleared visible hotspot to the mouse in screen pixels every frame. It fills
 * a UI bar as the mouse gets closer and clears the hotspot once the mouse is within m_minDistance.
 * StoryBeat registers itself through GetStoryBeat and receives the clear through OnHotspotCleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class HotspotFinder : MonoBehaviour
{
    public static HotspotFinder Instance;
    [SerializeField] private float m_maxDistance;
    [SerializeField] private float m_minDistance;
    [SerializeField] private Image m_fillImage;
    [SerializeField] private RectTransform m_fillImageParent;
    public bool ShowCursor => m_showEyeCursor;
    /// <summary>
    /// CursorStates reads this to show the eye cursor.
    /// </summary>
    public bool LookingForHotspots => m_activeStoryBeat != null && m_activeStoryBeat.IsLookingForHotspots;
    public float fill;
    private bool m_showEyeCursor = false;
    /// <summary>
    /// Replaced by each GetStoryBeat call, so the last beat to register is the one searched.
    /// </summary>
    private StoryBeat m_activeStoryBeat;


    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    private void Update()
    {
        // The whole search is skipped and the bar hidden while no PlayerControls instance exists.
        if (PlayerControls.Instance != null)
        {
            if (m_activeStoryBeat == null || !m_activeStoryBeat.IsLookingForHotspots)
            {
                m_fillImageParent.gameObject.SetActive(false);
                m_showEyeCursor = false;
                return;
            }
            else
            {
                m_showEyeCursor = true;
                m_fillImageParent.gameObject.SetActive(true);
            }

            // The bool result is discarded; Update only needs the UI side effects.
            CheckHotspots();
        }
        else
        {
            m_fillImageParent.gameObject.SetActive(false);
            m_showEyeCursor = false;
        }
    }

    public void GetStoryBeat(StoryBeat beat)
    {
        m_activeStoryBeat = beat;
    }

    /// <summary>
    /// Distances are in screen pixels: the z parts of both points are dropped when they are used as
    /// Vector2. With no uncleared visible hotspot, minDist stays at float.MaxValue, UpdateUI
    /// receives a null hotspot and empties the bar, and the method returns false.
    /// </summary>
    public bool CheckHotspots()
    {
        Hotspot nearest = null;
        float minDist = float.MaxValue;
        if (m_activeStoryBeat != null && m_activeStoryBeat.IsLookingForHotspots)
        {
            foreach (var hotspot in m_activeStoryBeat.Hotspots)
            {
                if (!hotspot.IsCleared && hotspot.IsVisible)
                {
                    float dist = Vector2.Distance(Input.mousePosition, Camera.main.WorldToScreenPoint(hotspot.Center));
                    if (dist < minDist)
                    {
                        minDist = dist;
                        nearest = hotspot;
                    }
                }
            }

            UpdateUI(nearest, minDist);
        }

        return minDist < m_maxDistance;
    }

    /// <summary>
    /// A worked case: with m_maxDistance 200 and dist 50, fill is 1 - 50/200 = 0.75. A dist at or
    /// below m_minDistance then clears the hotspot. Any dist above 200 empties the bar and returns
    /// before the clear check, so the nearest hotspot can be null only on that branch.
    /// </summary>
    private void UpdateUI(Hotspot nearest, float dist)
    {
        if (dist > m_maxDistance)
        {
            if (m_fillImage != null)
            {
                fill = 0;
                m_fillImage.fillAmount = fill;
            }

            return;
        }

        // Linear in distance: fill is 0 at m_maxDistance and 1 at zero pixels.
        fill = 1 - (dist / m_maxDistance);

        if (m_fillImage != null)
        {
            m_fillImage.fillAmount = fill;
        }

        if (dist <= m_minDistance)
        {
            ClearHotspot(nearest);
        }
    }

    public void ClearHotspot(Hotspot hotspot)
    {
        if (m_activeStoryBeat == null) return;

        if (m_fillImage != null)
        {
            m_fillImage.fillAmount = 0;
        }

        // The bar is hidden at once; the next Update shows it again if the beat is still looking.
        m_fillImageParent.gameObject.SetActive(false);

        m_activeStoryBeat.OnHotspotCleared(hotspot);
    }
}
