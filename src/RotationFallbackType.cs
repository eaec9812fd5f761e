/// <summary>
/// Rotation fallback sources, with explicit values 0, 1 and 2.
/// </summary>
public enum RotationFallbackType
{
    RotationQuaternion = 0,
    OrientationAndAcceleration = 1,
    MagneticField = 2
}
