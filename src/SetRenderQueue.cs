using UnityEngine;

/// <summary>
/// Attach this to a renderer to force it to use a different render queue order than the default.
/// </summary>

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    /// <summary>
    /// 3000 is Unity's Transparent queue. Entry i applies to material i.
    /// </summary>
    [SerializeField] protected int[] m_queues = new int[] { 3000 };

    protected void Awake()
    {
        var renderer = GetComponent<Renderer>();
        // Reading materials gives this renderer its own instances, so shared material assets keep
        // their queue.
        var materials = renderer.materials;

        // Stops at the shorter of the two arrays, so extra queues or extra materials are ignored.
        for (int i = 0; i < materials.Length && i < m_queues.Length; ++i)
        {
            materials[i].renderQueue = m_queues[i];
        }
    }
}
