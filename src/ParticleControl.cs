/*
 * Returns a pooled particle effect to the GamePool pool that matches its particleType, after
 * duration seconds. Active() schedules that return. Active(parent) only reattaches the effect at
 * the parent's origin and schedules nothing, so that path needs its own DelayRecycle or Recycle
 * call.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour
{
    [SerializeField]
    private ParticleType particleType;
    [SerializeField]
    private int duration = 2;

    public void Active()
    {
        DelayRecycle();
    }

    public void Active(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
    }

    public void DelayRecycle()
    {
        // duration is in whole seconds and is converted to float for Invoke; the default gives a 2
        // s lifetime.
        Invoke("Recycle", duration);
    }

    /// <summary>
    /// ItemBeHitParticle is destroyed instead of pooled, and any type not listed here is left
    /// untouched.
    /// </summary>
    public void Recycle()
    {
        switch (particleType)
        {
            case ParticleType.Tree:
                GamePool.treeParticlePool.Recycle(gameObject);
                break;
            case ParticleType.BulletSmoke:
                GamePool.bulletSmokePool.Recycle(gameObject);
                break;
            case ParticleType.Spark:
                GamePool.sparkParticlePool.Recycle(gameObject);
                break;
            case ParticleType.Explosion:
                GamePool.explosionPool.Recycle(gameObject);
                break;
            case ParticleType.RocketSmoke:
                GamePool.rocketSmokePool.Recycle(gameObject);
                break;
            case ParticleType.SprayOfWater:
                GamePool.sprayOfWaterPool.Recycle(gameObject);
                break;

            case ParticleType.ItemBeHitParticle:
                Destroy(gameObject);
                break;
            default:
                break;
        }
    }
}
