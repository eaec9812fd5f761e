/*
 * Fires a prefShoot object from this transform toward the pointer on each left click or touch
 * while MainController's screenN is 3, and destroys it two seconds later. A static instance lets
 * other scripts play a random smash sound.
 */
using UnityEngine;

public class CamShoot : MonoBehaviour {

    static CamShoot inst;
    public GameObject prefShoot;
    MainController mc;

    public AudioClip[] aC;
    public AudioSource aS;

    private void Awake()
    {
        inst = this;
        mc = GetComponent<MainController>();
    }

    public float force = 1;

    void Update() {
        if (mc.screenN == 3 && Input.GetMouseButtonDown(0)) //mouse or touch slap
        {
            // ScreenToWorldPoint reads z as distance from the camera, so the aim point is 10 units
            // in front of it.
            Vector3 m_Mouse =
           Camera.main.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * 10);

            Debug.DrawLine(transform.position, m_Mouse, Color.red, 3);

            GameObject go = (GameObject)Instantiate(prefShoot, transform.position, transform.rotation);
            go.GetComponent<Rigidbody>().AddForce(Vector3.Normalize(m_Mouse - transform.position) * force, ForceMode.Impulse);

            Destroy(go, 2);
        }
    }

    void PlaySmash()
    {
        aS.pitch = Random.Range(0.8f, 1.2f);
        aS.PlayOneShot(aC[Random.Range(0, aC.Length)]);
    }

    /// <summary>
    /// Uses the instance stored in Awake; DeformS calls this on every hard wall hit.
    /// </summary>
    public static void SmashPlay()
    {
        inst.PlaySmash();
    }
}
