/*
 * Builds in code the scene the game's scripts expect: a camera carrying the main, shooting and ad
 * controllers, four hidden screens, two car prefabs made of dentable box parts, a wall, and three
 * sensor-driven objects. Main loads that scene into the engine, then for each line of standard
 * input calls Run and prints State, so every command is followed by one status line. Frame
 * advances the engine by 0.02 s and then supplies the wall hit itself: when the current car moves
 * forward and its front reaches the wall, it sends OnCollisionEnter to the front part and stops
 * the car.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds the scene the Inspector would hold, runs frames, feeds input and
/// sends the wall contact; reads commands from standard input and prints the state after each.
/// </summary>
public class Host
{
    public const float wallZ = 10;
    /// <summary>The placeholder box mesh every car part starts from.</summary>
    public static readonly Vector3[] box = Enumerable.Range(0, 8)
        .Select(i => new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f)).ToArray();

    public GameObject cam, wall, more, tilt, gyro;
    /// <summary>
    /// The car prefabs are left out of Load, so they never run in the scene themselves; Frame, Dent
    /// and State look only at main.goModel.
    /// </summary>
    public GameObject[] screens = new GameObject[4], cars = new GameObject[2];
    public MainController main;
    public CrashControll crash;

    public static Host Build()
    {
        var h = new Host();
        h.cam = new GameObject("Main Camera") { tag = "MainCamera" };
        h.cam.transform.position = new Vector3(0, 2, -6);
        h.cam.AddComponent<Camera>();
        var main = h.main = h.cam.AddComponent<MainController>();
        var shoot = h.cam.AddComponent<CamShoot>();
        shoot.aS = h.cam.AddComponent<AudioSource>();
        shoot.aC = new[] { new AudioClip { name = "crash0" }, new AudioClip { name = "crash1" } };
        shoot.prefShoot = new GameObject("Projectile");
        shoot.prefShoot.AddComponent<Rigidbody>();
        shoot.force = 20;
        var ads = h.cam.AddComponent<AdController>();
        ads.adMobInterstitialId = "admob-interstitial";
        ads.unityAdsGameId = "unity-game";

        for (int i = 0; i < 4; i++)
        {
            // Screens start hidden, so Load wakes none of their components; the crash controller
            // on screen 3 gets Awake only when that screen is shown with SetActive(true).
            h.screens[i] = new GameObject("Screen" + i) { activeSelf = false };
        }
        main.goScreen = h.screens;
        main.imgCar = h.screens[0].AddComponent<Image>();
        // prefCar shares this array, so the cars created in the loop below are seen through it
        // even though it is assigned first.
        main.prefCar = h.cars;
        main.sCar = new Sprite[h.cars.Length];
        for (int i = 0; i < h.cars.Length; i++)
        {
            h.cars[i] = Car("Car" + i);
            main.sCar[i] = new Sprite { name = "car" + i };
        }
        main.imgCar.sprite = main.sCar[0];

        h.wall = new GameObject("Wall") { tag = "wall" };
        h.wall.AddComponent<Collider>();
        h.wall.transform.position = new Vector3(0, 0, wallZ);
        var crash = h.crash = h.screens[3].AddComponent<CrashControll>();
        crash.sAcs = h.screens[3].AddComponent<Slider>();
        crash.sPath = h.screens[3].AddComponent<Slider>();
        crash.btnRestart = new GameObject("Restart");
        crash.btnRestart.transform.SetParent(h.screens[3].transform);
        crash.target = h.wall.transform;
        crash.acceliration = 200;

        h.more = new GameObject("More Games");
        h.more.AddComponent<MoreGames>().account = "Crash Test Studio";
        h.tilt = new GameObject("Tilt");
        h.tilt.AddComponent<RotationAcceleration>().txtAcc = h.tilt.AddComponent<Text>();
        h.gyro = new GameObject("Gyro");
        h.gyro.AddComponent<SimpleRotation>().speed = 5;
        return h;
    }

    /// <summary>A car prefab: a front part with a MeshCollider and a back part, each a dentable box with an fx.</summary>
    static GameObject Car(string name)
    {
        var car = new GameObject(name) { tag = "WheelBarrow" };
        car.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        for (int i = 0; i < 2; i++)
        {
            var part = new GameObject(i == 0 ? "Front" : "Back");
            part.transform.SetParent(car.transform);
            // Part 0 sits at z 0.5 and part 1 at z -0.5 from the car; with the box half a unit
            // deep, the front face is at car z + 1, the value Frame tests against the wall.
            part.transform.position = new Vector3(0, 0, 0.5f - i);
            // The Mesh setter copies the array, so denting one part changes neither box nor the
            // other part, and Dent can compare each vertex against box by index.
            part.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Box", vertices = box };
            if (i == 0)
            {
                part.AddComponent<MeshCollider>();
            }
            var deform = part.AddComponent<DeformS>();
            deform.deformRadius = 2;
            deform.maxDeform = 0.5f;
            deform.fx = new GameObject("Fx") { activeSelf = false };
            deform.fx.transform.SetParent(part.transform);
        }
        return car;
    }

    public void Load() => Engine.Load(new[] { cam, wall, more, tilt, gyro }.Concat(screens).ToArray());

    /// <summary>One frame of 1/50 s; a car whose front reaches the wall hits it and stops.</summary>
    public void Frame()
    {
        Engine.Frame(0.02f);
        Transform car = main.goModel;
        Rigidbody body = car ? car.GetComponent<Rigidbody>() : null;
        // Checks body first so a missing car never reaches car.position. Example: wall at 10, car
        // at z 9.0 moving +z gives 10.0 < 10 false, so it hits; at z 8.9 it waits.
        if (!body || body.velocity.z <= 0 || car.position.z + 1 < wallZ)
        {
            return;
        }
        // Child 0 is the Front part, the only one with a MeshCollider; every component on it gets
        // the message.
        car.GetChild(0).gameObject.SendMessage("OnCollisionEnter", new Collision
        {
            collider = wall.GetComponent<Collider>(),
            relativeVelocity = body.velocity,
            contacts = new[] { new ContactPoint { point = new Vector3(car.position.x, car.position.y, wallZ) } }
        });
        // With velocity zeroed, velocity.z <= 0 on the next frame, so the hit is sent once.
        body.velocity = Vector3.zero;
    }

    public void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            case "click":
                string[] call = w[1].Split('.');
                // click Type.Method [int] calls a public method on the first active component
                // whose class name matches; First throws when none does.
                Component target = Engine.Components().First(c => c.GetType().Name == call[0]);
                object[] args = w.Length > 2 ? new object[] { int.Parse(w[2]) } : null;
                target.GetType().GetMethod(call[1]).Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                break;
            case "gas":
                crash.sAcs.value = F(1);
                break;
            case "tap":
                // A tap or key press is cleared at the end of the next engine frame, so one frame
                // runs at once to let scripts see it.
                Input.Tap(new Vector3(F(1), F(2), 0));
                Frame();
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(w[1]));
                Frame();
                break;
            case "tilt":
                // tilt and gyro only set the input; scripts see it when a later command runs
                // frames.
                Input.acceleration = new Vector3(F(1), F(2), F(3));
                break;
            case "gyro":
                Input.gyro.attitude = Quaternion.Euler(F(1), F(2), F(3));
                break;
            case "wait":
                // Seconds become 0.02 s frames: wait 1 runs 50 frames, while wait 0.01 rounds 0.5
                // to even, giving 0 frames.
                for (int i = (int)Math.Round(F(1) / 0.02f); i > 0; i--)
                {
                    Frame();
                }
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>The largest offset of any vertex of the current car from the box it started as.</summary>
    public float Dent() => !main.goModel ? 0 : main.goModel.gameObject.GetComponentsInChildren<MeshFilter>()
        .SelectMany(f => f.sharedMesh.vertices.Select((v, i) => (v - box[i]).magnitude)).Max();

    public string State()
    {
        Transform car = main.goModel;
        return
            $"t={Time.time:0.00} screen={main.screenN} car={main.imgCar.sprite.name} model={(car ? car.gameObject.name : "none")} z={(car ? car.position.z : 0):0.00} " +
            $"path={crash.sPath.value:0.00} restart={crash.btnRestart.activeInHierarchy} dent={Dent():0.000} " +
            $"projectiles={Engine.roots.Count(r => r.name == "Projectile(Clone)")} tilt={tilt.transform.rotation} gyro={gyro.transform.rotation}";
    }

    static void Main()
    {
        // Invariant culture makes State print numbers with a dot whatever the machine's locale.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        var host = Build();
        host.Load();
        Console.WriteLine(host.State());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            host.Run(line);
            Console.WriteLine(host.State());
        }
    }
}
