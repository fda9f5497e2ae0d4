/*
 * Holds the scene's map chunks in a jagged grid indexed [x].maps[y] and wakes the chunks around a
 * given cell. ShowMap resets the chunk at (x, y) with a callback, and its neighbours at x - 1 and
 * x + 1 without one. All three are shown immediately and built within a single frame, and their
 * GameObjectCheck lists are reset.
 */
using UnityEngine;

[System.Serializable]
public struct Map2DArray
{
    public Map[] maps;
}

public class MapsManager : MonoBehaviour
{
    public Map2DArray[] map2DArray;

    public void ShowMap(int x,int y,GameResetSystem.DelegatePresetPlant delegatePresetPlant)
    {
        ResetNearMapsCheckDistanceTime(x, y, delegatePresetPlant);
    }
    private void ResetNearMapsCheckDistanceTime(int x,int y, GameResetSystem.DelegatePresetPlant delegatePresetPlant)
    {
        ResetMapsCheckDistanceTime(x - 1, y, true);
        ResetMapsCheckDistanceTime(x, y, delegatePresetPlant, true); //立刻显示（如果是需要初始化的地图，则再出现！）

        ResetMapsCheckDistanceTime(x + 1, y, true);
    }

    /// <summary>
    /// Out-of-range coordinates are skipped without error, which lets cells at the grid's edge name
    /// neighbours that do not exist.
    /// </summary>
    private void ResetMapsCheckDistanceTime(int x, int y,bool showNow)
    {
        if (x >= 0 && x < map2DArray.Length)
        {
            if (y >= 0 && y < map2DArray[x].maps.Length)
            {
                map2DArray[x].maps[y].ResetCheckDistanceTime(false, true, showNow);
            }
        }
    }

    /// <summary>
    /// If (x, y) lies outside the grid, the map is skipped and the delegate is never called.
    /// </summary>
    private void ResetMapsCheckDistanceTime(int x, int y, GameResetSystem.DelegatePresetPlant delegatePresetPlant, bool showNow)
    {
        if (x >= 0 && x < map2DArray.Length)
        {
            if (y >= 0 && y < map2DArray[x].maps.Length)
            {
                map2DArray[x].maps[y].ResetCheckDistanceTime(delegatePresetPlant, false, showNow);
            }
        }
    }

    /// <summary>
    /// Builds every map one object per frame and shows it immediately, without resetting its
    /// GameObjectCheck list.
    /// </summary>
    private void InstantiateAll()
    {
        for (int i = 0; i < map2DArray.Length; i++)
        {
            for (int j = 0; j < map2DArray[i].maps.Length; j++)
            {
                map2DArray[i].maps[j].ResetCheckDistanceTime(true, false, true);
            }
        }
    }
}
