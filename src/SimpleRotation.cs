/*
 * Activates sensor rotation and snaps to SensorHelper.rotation at start, then each frame slerps
 * toward it by deltaTime times speed.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour {

    private Vector3 tmp;
    private Vector3 curRot;
    public Vector3 rot;
    public float speed;

    void Start()
    {
        SensorHelper.ActivateRotation();
        transform.rotation = SensorHelper.rotation;
    }

    void Update()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, SensorHelper.rotation, Time.deltaTime * speed);
    }
}
