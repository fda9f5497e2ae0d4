/*
 * A destructible scenery object that breaks when a collider tagged "CarBody" enters its trigger
 * and comes back after 30 seconds. On breaking, it hides the model, disables its colliders, plays
 * a crash sound and shows a particle effect. ReviveTree undoes the hiding and the collider
 * changes.
 */
using UnityEngine;


public class Plant : MonoBehaviour
{
    [SerializeField]
    private GameObject model;
    [SerializeField]
    private BoxCollider boxCollider;
    [SerializeField]
    private BoxCollider boxCollider2;

    /// <summary>
    /// Blocks repeated triggers while broken, so one hit gives one effect and one revive timer.
    /// </summary>
    private bool beDestroy;
    [SerializeField]
    private AudioClip crashSound;
    [SerializeField]
    private GameObject particle;
    [SerializeField]
    private bool isPlant=true;

    void Start()
    {
        beDestroy = false;
    }

    void OnTriggerEnter(Collider collider)        //触发检测，被车身撞到就摧毁
    {
        if (!beDestroy && collider.CompareTag("CarBody"))
        {
            DestroyTree();
        }
    }

    private void DestroyTree()
    {
        beDestroy = true;
        model.SetActive(false);
        boxCollider.enabled = false;
        // The second collider is optional, and an unassigned one is skipped.
        if (boxCollider2)
        {
            boxCollider2.enabled = false;
        }

        // Plants take a pooled particle rotated -90° on x, which ParticleControl returns to its
        // pool after its duration. Other objects instantiate their own particle prefab with the
        // prefab's rotation and destroy it after 2 s.
        if (isPlant)
        {
            GamePool.treeParticlePool.Spawn(transform.position, new Vector3(-90, 0, 0)).GetComponent<ParticleControl>().Active();
        }
        else
        {
            Destroy(Instantiate(particle, transform.position, Quaternion.Euler(particle.transform.eulerAngles)), 2);
        }

        AudioManager.PlayAudioClip_OneShotAsChild(crashSound, transform, 20f, 0.75f, 1f);
        Invoke("ReviveTree", 30f);
    }

    private void ReviveTree()
    {
        beDestroy = false;
        model.SetActive(true);
        boxCollider.enabled = true;
        if (boxCollider2)
        {
            boxCollider2.enabled = true;
        }
    }
}
