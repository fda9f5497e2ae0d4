/*
 * At Start, sets this renderer's material render queue to the inspector value, which is limited to
 * 3000–3100.
 */
using UnityEngine;

/// <summary>
/// 设置shader的队列，用于解决透明建筑遮挡auto tree的问题
/// </summary>
public class ShaderRenderQueueControl : MonoBehaviour
{
    [Range(3000, 3100)]
    [SerializeField]
    private int renderQueue = 3000;
    void Start()
    {
        renderer.material.renderQueue = renderQueue;
    }
}
