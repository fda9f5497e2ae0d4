/*
 * Active adds a SafePoint Flag component, and Reset removes it and its UI, so Reset needs Active
 * first.
 */
using UnityEngine;

public class SafePoint : MonoBehaviour
{
    private Flag flag;

    public void Active()
    {
        flag = gameObject.AddComponent<Flag>();
        flag.Initialize(FlagType.SafePoint, false, false);
    }
    public void Reset()
    {
        flag.RecycleFlagUI();
        Destroy(flag);
    }
}
