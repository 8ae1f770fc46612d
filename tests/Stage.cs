using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds test scenes as the host does: objects with their fields set, then frames.
/// </summary>
public static class Stage
{
    public static void Clean()
    {
        SceneManager.LoadScene("Test");
        Mouse(0, 0);
        UnityEngine.Random.InitState(1);
    }

    public static T Add<T>(float x = 0, float y = 0, float z = 0) where T : Component, new()
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, y, z);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static BoxCollider Box(Component on, Vector3 size, bool isTrigger = false)
    {
        var box = on.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    public static void Play(float seconds)
    {
        for (int i = (int)System.Math.Round(seconds / 0.02f); i > 0; i--)
            Host.Frame(0.02f);
    }

    /// <summary>
    /// Puts the cursor over the world point (x, 0, z) of the rig's camera.
    /// </summary>
    public static void Mouse(float x, float z) => Input.mousePosition = new Vector3(400 + 20 * x, 300 + 20 * z, 0);

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

    public static (NarrativeUI ui, TMP_Text speaker, TMP_Text text, TMP_Text reaction, Image portrait, AudioSource voice) Dialogue()
    {
        var texts = new[] { Add<TMP_Text>(), Add<TMP_Text>(), Add<TMP_Text>() };
        var portrait = Add<Image>();
        var voice = Add<AudioSource>();
        var ui = Add<NarrativeUI>().Set("m_characterName", texts[0]).Set("m_bubbleText", texts[1])
            .Set("m_continueButtonText", texts[2]).Set("m_image", portrait).Set("m_audioSource", voice);
        return (ui, texts[0], texts[1], texts[2], portrait, voice);
    }

    /// <summary>
    /// The player, dialogue box, characters, backdrop and top-down camera (20 pixels a unit, the screen's centre
    /// over the origin) that the cursor and story scripts reach through their singletons, and a beat
    /// that searches from its Start when asked to.
    /// </summary>
    public static StoryBeat Rig(bool searching, params Hotspot[] hotspots)
    {
        var camera = Add<Camera>(0, 100, 0);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.orthographicSize = 15;
        Box(Add<Transform>(0, -0.5f, 0), new Vector3(100, 1, 100));
        LayerMask.SetLayerName(8, "Highlight");
        var player = new GameObject("Player");
        player.AddComponent<PlayerControls>().Set("m_mask", (LayerMask)LayerMask.GetMask("Default", "Highlight")).Set("m_highlightLayer", "Highlight");
        player.AddComponent<CursorForce>();
        player.AddComponent<HotspotFinder>().Set("m_maxDistance", 100f).Set("m_minDistance", 10f)
            .Set("m_fillImage", Add<Image>()).Set("m_fillImageParent", Add<RectTransform>());
        Dialogue();
        Add<MortyManager>().Set("m_carMorty", new GameObject("Car character"));
        var beat = Add<StoryBeat>().Set("m_hotspots", hotspots.ToList());
        if (searching)
            beat.OnStart.AddListener(beat.StartLookingForHotspots);
        return beat;
    }
}
