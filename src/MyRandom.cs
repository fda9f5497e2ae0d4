/*
 * Static helpers that return random points on the y = 0 plane around the origin: inside a square
 * ring, inside a circular ring, or on a circle. The class derives from MonoBehaviour, but its
 * methods need no instance.
 */
using UnityEngine;

public class MyRandom : MonoBehaviour
{
    /// <summary>
    /// 在水平面上生成一个位于两个正方形之间的随机点。
    /// </summary>
    public static Vector3 BetweenTwoCubesRandomPoint2D(float minHalfOfCubeSide, float maxHalfOfCubeSide)
    {
        // One axis is picked as the edge axis and given a magnitude in [min, max] with a random
        // sign, while the other axis is uniform in [-max, max]. This keeps the point inside the
        // outer square and outside the inner one. Example: with min 10, max 20 and x picked, x
        // falls in [10, 20] or [-20, -10], and z in [-20, 20].
        Vector3 randomPoint = Vector3.zero;
        randomPoint.y = 0;
        int xOrZ = Random.Range(0, 2);
        int left_right = 0;
        if (xOrZ == 0)
        {
            left_right = Random.Range(0, 2);
            randomPoint.x += left_right == 0 ? Random.Range(minHalfOfCubeSide, maxHalfOfCubeSide) : Random.Range(-minHalfOfCubeSide, -maxHalfOfCubeSide);
            randomPoint.z += Random.Range(-maxHalfOfCubeSide, maxHalfOfCubeSide);
        }
        else
        {
            randomPoint.x += Random.Range(-maxHalfOfCubeSide, maxHalfOfCubeSide);
            left_right = Random.Range(0, 2);
            randomPoint.z += left_right == 0 ? Random.Range(minHalfOfCubeSide, maxHalfOfCubeSide) : Random.Range(-minHalfOfCubeSide, -maxHalfOfCubeSide);
        }
        return randomPoint;
    }

    /// <summary>
    /// 在水平面上生成一个位于两个圆之间的随机点。
    /// </summary>
    public static Vector3 BetweenTwoSpheresRandomPoint2D(float minSphereRadius, float maxSphereRadius)
    {
        // A random sample from a square is normalized into a direction, then scaled. If both
        // components come out zero, normalized yields zero and the point is the origin.
        Vector3 v3 = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        return v3.normalized * Random.Range(minSphereRadius, maxSphereRadius);
    }

    /// <summary>
    /// 在水平面上生成一个位于给定半径的圆上的随机点。
    /// </summary>
    public static Vector3 SpheresSideRandomPoint2D(float radius)
    {
        Vector3 v3 = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        return v3.normalized * radius;
    }
}
