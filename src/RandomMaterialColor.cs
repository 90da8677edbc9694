/*
 * Gives each MeshRenderer a random tint at Awake through a MaterialPropertyBlock, leaving the
 * material asset unchanged. One static block is reused by every instance and cleared before each
 * use.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class RandomMaterialColor : MonoBehaviour
{
    [HideInInspector]
    public MeshRenderer renderer;
    public string colorPropertyName = "_Color";
    static MaterialPropertyBlock m_propertyBlock;

    private void Reset()
    {
        // Filled when the component is added or reset in the editor. Awake relies on it already
        // being set.
        renderer = GetComponent<MeshRenderer>();
    }

    private void Awake()
    {
        if (m_propertyBlock == null)
        {
            m_propertyBlock = new MaterialPropertyBlock();
        }

        // Clearing drops values written by the previous instance before this color is set.
        m_propertyBlock.Clear();
        m_propertyBlock.SetColor(colorPropertyName, GetRandomColor());
        renderer.SetPropertyBlock(m_propertyBlock);
    }

    private Color GetRandomColor()
    {
        return new Color { r = Random.value, g = Random.value, b = Random.value };
    }
}
