/*
 * Each frame, sets the object's world y to flyHeight plus heightScale times a Perlin noise sample
 * driven by time, leaving x and z unchanged.
 */
using UnityEngine;

public class PerlinNoise : MonoBehaviour
{
    //设置浮动高度
    public float flyHeight;
    //关联当前是否反向
    public bool reverse;

    void Update()
    {
        UpDown();
    }

    void UpDown()
    {
        // Mathf.PerlinNoise returns roughly 0 to 1, so height stays near [0, heightScale]. With
        // heightScale 1, a sample of 0.3 gives 0.3, or 0.7 when reverse is set.
        float height = heightScale * Mathf.PerlinNoise(Time.time * xScale, 0.0f);
        //如果当前状态是反向，就用heightScale减去当前高度
        if (reverse)
        {
            height = heightScale - height;
        }
        //最终目的应该是当前的高度
        Vector3 pos = transform.position;
        pos.y = flyHeight + height;
        transform.position = pos;
    }

    public float heightScale = 1.0f;
    public float xScale = 1.0f;
}
