/*
 * Converts the player's world x/z position into integer zone indices on a grid of squares zoneSize
 * units wide. It then compares them with a stored previous zone index.
 */
using UnityEngine;

public class MapCreater : MonoBehaviour
{
    [SerializeField]
    private Transform player;
    [SerializeField]
    private int zoneSize = 300; //分区大小。
    [SerializeField]
    private Vector2 mapSize;
    [SerializeField]
    private Vector2 playerPosition;
    [SerializeField]
    private Vector2 playerInZonePosition;
    [SerializeField]
    private int playerInZoneNumber;

    [SerializeField]
    private int mapHorizontalLength;
    [SerializeField]
    private int mapVerticalLength;
    [SerializeField]
    public MapHorizontalPrefab[] mapHorizontalPrefab;
    [SerializeField]
    public Map2DArray[] map2DArray;

    /// <summary>
    /// Starts far outside any ordinary zone, so the first comparison finds a different zone for a
    /// player within normal map range.
    /// </summary>
    [SerializeField]
    private Vector2 oldPlayerInZonePosition = new Vector2(99999, 99999);

    private void CheckPlayerPosition()
    {
        playerPosition = new Vector2(player.position.x, player.position.z);
        // Casting to int truncates toward zero. With zoneSize 300, x = 650 gives zone 2, while x =
        // -100 gives 0, so zone 0 spans from -299 to 299 on each axis.
        playerInZonePosition.x = (int)(playerPosition.x / zoneSize);
        playerInZonePosition.y = (int)(playerPosition.y / zoneSize);


        bool needCreateMapZone = true;

        if (oldPlayerInZonePosition.x != playerInZonePosition.x)
            needCreateMapZone = false;
        if (oldPlayerInZonePosition.y != playerInZonePosition.y)
            needCreateMapZone = false;
    }
    private void CreateMapZone()
    {

    }
}
