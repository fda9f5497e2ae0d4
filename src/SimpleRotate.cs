/*
 * Spins the object every frame around one local axis chosen in the inspector, at rotateSpeed
 * degrees per second.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    public enum Axis{
        X,
        Y,
        Z
    }

    public Axis axis;


    private Transform myTransform;
    private Vector3 axisV3;
    public float rotateSpeed = 360f;

    void Start()
    {
        myTransform = transform;

        // The axis is read only here, so changing it after Start has no effect, while rotateSpeed
        // is read every frame.
        switch (axis)
        {
            case Axis.X:
                axisV3 = new Vector3(1, 0, 0);
                break;
            case Axis.Y:
                axisV3 = new Vector3(0, 1f, 0);
                break;
            case Axis.Z:
                axisV3 = new Vector3(0, 0, 1);
                break;
        }
    }

    void Update()
    {
        myTransform.Rotate(axisV3 * Time.deltaTime * rotateSpeed);
    }
}
