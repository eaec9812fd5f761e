/*
 * Turns accelerometer tilt into this object's rotation. Pitch and roll follow a smoothed tilt
 * reading, with optional random jitter on the roll input. Yaw adds up sideways tilt every frame.
 * The raw reading is shown in txtAcc.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotationAcceleration : MonoBehaviour {

    public Text txtAcc;
    [Range(-1, 1)]
    public float xr;

    public float hRotation = 0;
    public float vRotation = 0;

    public bool tremor = false;

    private Vector2 velocity;
    private Vector2 cur;
    private float cameraMovementSpeed = 0.4f;
    public float tm = 0.5f;

    void Start()
    {
        cur = new Vector2(Input.acceleration.x, -Input.acceleration.z);
    }
	
	void Update () {

        txtAcc.text = Input.acceleration.ToString();
        
        hRotation -= Input.acceleration.z * cameraMovementSpeed;
        
        xr = Input.acceleration.x;

        float yc = xr;

        if (tremor)
        {
            yc += Random.Range(-0.07f, 0.07f);
        }
        cur = Vector2.SmoothDamp(cur, new Vector2(yc, -Input.acceleration.z), ref velocity, tm);
        
        vRotation += xr * cameraMovementSpeed;

        // Each smoothed component maps linearly onto 0–90 degrees and keeps its sign, so cur.y of
        // -0.5 gives -45 degrees of pitch.
        transform.rotation = Quaternion.Euler(Mathf.Lerp(0, 90, Mathf.Abs(cur.y)) * Mathf.Sign(cur.y), vRotation, Mathf.Lerp(0, 90, Mathf.Abs(cur.x)) * Mathf.Sign(cur.x) * -1);
	
	}
}
