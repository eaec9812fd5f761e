/*
 * Each time the component is enabled, it finds the WheelBarrow-tagged car and hooks its DeformS
 * crash callback. While turn is true it pushes the car forward every physics step, scaled by the
 * sAcs slider. On a crash it stops pushing, frees the rigidbody's constraints and shows the
 * restart button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrashControll : MonoBehaviour {

    public Slider sAcs;
    public Slider sPath;
    public Transform car;
    public Transform target;
    public Rigidbody rigCar;
    float distMax;
    public GameObject btnRestart;
    public float acceliration = 1;
    bool turn = true;

    private void OnEnable()
    {
        Detect();
    }
	
	private void Detect () {
        btnRestart.SetActive(false);
        turn = true;
        sAcs.value = 0;
        car = GameObject.FindGameObjectWithTag("WheelBarrow").transform;
        distMax = Vector3.Distance(car.position, target.position);
        rigCar = car.GetComponent<Rigidbody>();
        car.GetComponentInChildren<DeformS>().onCollisionAction = CarCrash;
    }

    private void Update()
    {
        // Fraction of the start distance still left: it begins near 1 and falls toward 0, so 5 of
        // 20 units left gives 0.25.
        sPath.value = Vector3.Distance(car.position, target.position) / distMax;
    }

    private void FixedUpdate()
    {
        if (turn)
        {
            rigCar.AddForce(Vector3.forward * sAcs.value * acceliration * Time.fixedDeltaTime, ForceMode.Acceleration);
        }
    }

    void CarCrash()
    {
        turn = false;
        btnRestart.SetActive(true);
        rigCar.constraints = RigidbodyConstraints.None;
    }
}
