// Stand-in for Unity's physics (Unity is not on this machine): bodies move by their velocity each
// fixed step; there is no gravity and no collision detection, the host sends the contacts.
namespace UnityEngine;

public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

public class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;
    public RigidbodyConstraints constraints;

    /// <summary>Changes the velocity at once, by Unity's meaning of each mode.</summary>
    public void AddForce(Vector3 force, ForceMode mode)
    {
        if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
        if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.fixedDeltaTime;
        velocity += force;
    }
}

public class Collider : Component { }

public class MeshCollider : Collider
{
    public Mesh sharedMesh;
}

public struct ContactPoint
{
    public Vector3 point;
}

public class Collision
{
    public Collider collider;
    public Rigidbody rigidbody;
    public Vector3 relativeVelocity;
    public ContactPoint[] contacts;
}
