/*
 * Fades a full-screen UI image by tweening only its alpha with LeanTween, through one scene-wide
 * instance. Awake publishes the instance and its image in static fields, and every fade writes
 * alpha through the static image. The two "white" fades first turn the image white at zero alpha
 * and then tween. Later fades keep that white, because nothing but those two methods sets the RGB
 * part. Each fade tweens over m_singleFadeTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackFade : MonoBehaviour
{
    public static BlackFade Instance;
    /// <summary>
    /// Set in Awake from m_image; ChangeAlphaValue writes through this, so fades need Awake to have
    /// run first.
    /// </summary>
    public static Image Image;
    [SerializeField] private float m_singleFadeTime = 2;
    [SerializeField] private Image m_image;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroys only the duplicate component, not its GameObject, and leaves the static
            // fields with the first instance.
            Destroy(this);
            return;
        }

        Instance = this;
        Image = m_image;
    }

    private static void ChangeAlphaValue(float alpha)
    {
        // Color is a struct, so the copy is edited and assigned back; only alpha changes and RGB
        // stays as it was.
        var tempColor = Image.color;
        tempColor.a = alpha;
        Image.color = tempColor;
    }

    public void FadeToBlack()
    {
        LeanTween.value(m_image.gameObject, 0, 1, m_singleFadeTime).setOnUpdate((float value) =>
        {
            ChangeAlphaValue(value);
        });
    }

    public void FadeFromBlack()
    {
        LeanTween.value(m_image.gameObject, 1, 0, m_singleFadeTime).setOnUpdate((float value) =>
        {
            ChangeAlphaValue(value);
        });
    }

    public void FadeToBlackAndBack()
    {
        LeanTween.value(m_image.gameObject, 0, 1, m_singleFadeTime).setOnUpdate((float value) =>
        {
            ChangeAlphaValue(value);
        }).setOnComplete(FadeFromBlack);
    }

    public void FadeToWhite()
    {
        var newColor = Color.white;
        newColor.a = 0;
        m_image.color = newColor;

        LeanTween.value(m_image.gameObject, 0, 1, m_singleFadeTime).setOnUpdate((float value) =>
        {
            ChangeAlphaValue(value);
        });
    }

    public void FadeToWhiteAndBack()
    {
        var newColor = Color.white;
        newColor.a = 0;
        m_image.color = newColor;
        
        LeanTween.value(m_image.gameObject, 0, 1, m_singleFadeTime).setOnUpdate((float value) =>
        {
            // The return tween is FadeFromBlack, which also touches alpha only, so the image fades
            // out while staying white.
            ChangeAlphaValue(value);
        }).setOnComplete(FadeFromBlack);
    }
}
