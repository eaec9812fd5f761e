/*
 * Dents this mesh when it hits a collider tagged "wall" with a relative speed of at least
 * minForce. The same hit is passed to every other DeformS under the same body, so connected parts
 * dent together. Each such hit also runs onCollisionAction, plays the CamShoot smash sound and
 * turns on fx. Vertex offsets are capped at maxDeform from the positions saved at Start. While
 * bounceBackSpeed is above zero, Update eases the vertices back toward those positions.
 */
using UnityEngine;
using System;

public class DeformS : MonoBehaviour {

    /// <summary>
    /// Runs on each qualifying wall hit, before the mesh is bent; CrashControll sets it to its
    /// crash handler.
    /// </summary>
    public Action onCollisionAction;

    public float minForce = 1;
    public float multiplier = 0.1f;
    public float deformRadius = 1;
    Mesh mesh;
    Rigidbody rig;
    /// <summary>
    /// Largest distance a vertex may move from its rest position; zero or below turns the cap off.
    /// </summary>
    public float maxDeform;

    // bounce back part
    public float bounceBackSpeed;
    /// <summary>
    /// False while vertices may still be away from rest; Update keeps easing them until every
    /// vertex is within bounceBackSleepCap.
    /// </summary>
    private bool sleep = true;
    public float bounceBackSleepCap = 0.001f;
    /// <summary>
    /// Rest shape read once at Start; both the maxDeform cap and the bounce-back measure from it.
    /// </summary>
    Vector3[] permaVerts;
    public bool updateCollider = false;
    public bool updateColliderOnBounce = false;
    public bool updateColliderOnBounceBack = false;

    public bool onCollision = true;
    public bool onCall = true;

    public GameObject fx;

    // Use this for initialization
    void Start () {

        // With no MeshCollider there is no collider mesh to refresh, so these refresh options are
        // switched off.
        if (GetComponent<MeshCollider>() == null)
        {
            updateCollider = false;
            updateColliderOnBounceBack = false;
        }

        mesh = GetComponent<MeshFilter>().mesh;
        permaVerts = GetComponent<MeshFilter>().mesh.vertices;
        rig = GetComponent<Rigidbody>();

        gameObject.layer = 9;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.layer = 9;
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        if (onCollision && collision.collider.tag == "wall")
        {

            Vector3 force = collision.relativeVelocity;

            if (force.magnitude >= minForce)
            {
                Transform body;
                // The body that shares the hit is the parent when it is tagged WheelBarrow,
                // otherwise the grandparent.
                if (transform.parent.gameObject.tag == "WheelBarrow")
                {
                    body = transform.parent;
                }
                else
                {
                    body = transform.parent.parent;
                }

                if (onCollisionAction != null)
                {
                    onCollisionAction();
                }
                CamShoot.SmashPlay();
                fx.SetActive(true);
                sleep = false;
                Vector3[] verts = mesh.vertices;
                Matrix4x4 worldToLocal = transform.worldToLocalMatrix;

                // Each vertex is tested against every contact point, so a vertex near several
                // contacts is pushed once per contact.
                for (int i = 0; i < verts.Length; i++)
                {
                    foreach (ContactPoint contact in collision.contacts)
                    {
                        Vector3 point = contact.point;
                        point = worldToLocal.MultiplyPoint(point);

                        // The push is relative velocity times the heavier mass from UsedMass:
                        // speed 5 with mass 2 gives length 10, before falloff and multiplier.
                        Vector3 forceModified = worldToLocal.MultiplyVector(collision.relativeVelocity * UsedMass(collision));
                        float dist = (point - verts[i]).magnitude;
                        if (dist < deformRadius)
                        {
                            // Linear falloff: a vertex at half of deformRadius gets half the push
                            // times multiplier, plus random jitter of up to 0.1 scaled the same
                            // way.
                            verts[i] += UnityEngine.Random.insideUnitSphere * 0.1f * (1 - Mathf.Clamp01(dist / deformRadius)) + (forceModified * (deformRadius - (point - verts[i]).magnitude) / deformRadius * multiplier);
                            // Clamps only when maxDeform is positive and the offset from rest
                            // exceeds it, putting the vertex back on the sphere of that radius
                            // around its rest position.
                            if (!(maxDeform <= 0 || (verts[i] - permaVerts[i]).magnitude <= maxDeform))
                            {
                                verts[i] = permaVerts[i] + (verts[i] - permaVerts[i]).normalized * maxDeform;
                            }
                        }
                    }
                }

                // mesh.vertices hands back a copy, so the edits take effect only when it is
                // assigned back; normals and bounds are then rebuilt for lighting and culling.
                mesh.vertices = verts;
                mesh.RecalculateNormals();
                mesh.RecalculateBounds();

                if (updateCollider)
                {
                    GetComponent<MeshCollider>().sharedMesh = mesh;
                }

                // Every other DeformS under the body gets one Deform call per contact, with the
                // world-space point and the velocity-times-mass vector.
                foreach (ContactPoint contact in collision.contacts)
                {
                    foreach (DeformS deformerOther in body.gameObject.GetComponentsInChildren<DeformS>())
                    {
                        if (deformerOther != this)
                        {
                            deformerOther.Deform(contact.point, collision.relativeVelocity * UsedMass(collision));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts the world-space point and push to local space, then pushes vertices within
    /// deformRadius with the same linear falloff but no jitter, capped as above. It runs only when
    /// onCall is set and the push, already multiplied by mass, reaches minForce.
    /// </summary>
    private void Deform(Vector3 point, Vector3 direction)
    {

        if (onCall && direction.magnitude >= minForce)
        {
            sleep = false;
            Vector3[] verts = mesh.vertices;
            Matrix4x4 worldToLocal = transform.worldToLocalMatrix;
            point = worldToLocal.MultiplyPoint(point);
            direction = worldToLocal.MultiplyVector(direction);
            for (int i = 0; i < verts.Length; i++)
            {

                if ((point - verts[i]).magnitude <= deformRadius)
                {
                    verts[i] += (direction * (deformRadius - (point - verts[i]).magnitude) / deformRadius * multiplier);

                    if (maxDeform > 0)
                    {
                        if ((verts[i] - permaVerts[i]).magnitude > maxDeform)
                        {
                            verts[i] = permaVerts[i] + (verts[i] - permaVerts[i]).normalized * maxDeform;
                        }
                    }
                }
            }

            mesh.vertices = verts;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            if (updateCollider)
                GetComponent<MeshCollider>().sharedMesh = mesh;
        }

    }

    /// <summary>
    /// Each frame every vertex moves deltaTime times bounceBackSpeed of its remaining gap to rest:
    /// speed 2 at 60 fps closes about 3.3% per frame. sleep stays true only once every vertex is
    /// within bounceBackSleepCap.
    /// </summary>
    void Update()
    {
        if (!sleep && (bounceBackSpeed > 0))
        {
            sleep = true;
            Vector3[] verts = mesh.vertices;

            for (int i = 0; i < verts.Length; i++)
            {
                verts[i] += (permaVerts[i] - verts[i]) * (Time.deltaTime * bounceBackSpeed);
                if ((permaVerts[i] - verts[i]).magnitude >= bounceBackSleepCap)
                {
                    sleep = false;
                }
            }
            mesh.vertices = verts;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            if (updateColliderOnBounceBack)
                GetComponent<MeshCollider>().sharedMesh = mesh;
        }

        // Holds fx at a fixed world rotation every frame, whatever way the body turns.
        fx.transform.eulerAngles = new Vector3(-90, 0, 0);
    }

    /// <summary>
    /// Larger of both masses when both sides have rigidbodies, the only one present otherwise, 1
    /// when neither has one; masses 3 and 5 give 5.
    /// </summary>
    private float UsedMass(Collision collision)
    {
        if (collision.rigidbody)
        {
            if (rig != null)
            {
                if (collision.rigidbody.mass > rig.mass)
                {
                    return collision.rigidbody.mass;
                }
                else
                {
                    return rig.mass;
                }
            }
            else
            {
                return collision.rigidbody.mass;
            }
        }
        else if (rig)
        {
            return rig.mass;
        }
        else
        {
            return 1;
        }
    }

}
