// Stand-in for the device-rotation plugin (no sensors here): the rotation is the gyro attitude
// that the host sets on Input.gyro.
using UnityEngine;

public static class SensorHelper
{
    public static void ActivateRotation() => Input.gyro.enabled = true;

    public static Quaternion rotation => Input.gyro.enabled ? Input.gyro.attitude : Quaternion.identity;
}
