/*
 * Spawns a FlagUI from the shared pool, parents it under this object with unit scale, and
 * initialises it for the given flag type.
 */
using UnityEngine;

public class FlagUIManager:MonoBehaviour
{
	public FlagUI InstantiateFlagUI(FlagType flagType, bool isHideRealFlag)
	{
		FlagUI flagUI = GamePool.flagUIPool.Spawn().GetComponent<FlagUI>();
		flagUI.transform.parent = transform;
		flagUI.transform.localScale = Vector3.one;
		flagUI.Initialize(flagType, isHideRealFlag);

		return flagUI;
	}
}
