/*
 * Replaces m_renderer's material with m_material each time SetMaterial is called, and gives no way
 * to restore the previous one.
 */
using UnityEngine;

public class MaterialSwapper : MonoBehaviour
{
    [SerializeField]
    private Renderer m_renderer;
    [SerializeField]
    private Material m_material;

    
    public void SetMaterial()
    {
        m_renderer.material = m_material;
    }
}
