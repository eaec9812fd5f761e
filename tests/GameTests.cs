/*
 * Drives the game end to end through a Host that builds the example scene and runs text commands
 * such as click, wait, gas, tap, key, tilt and gyro, then checks screens, objects, meshes and the
 * Debug log. Every test gets a fresh host from the constructor, so no scene state carries between
 * tests. Play and Crash are shared openings: Play reaches the game screen, Crash then drives into
 * the wall. PartDent and Logged turn mesh and log state into simple values for the assertions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the game does, through the example's scene, as the program joins the scripts.</summary>
public class GameTests
{
    readonly Host h;

    /// <summary>
    /// Engine.Clear must come before Build so the new scene starts from an empty engine, and Load
    /// must run before any command.
    /// </summary>
    public GameTests()
    {
        Engine.Clear();
        h = Host.Build();
        h.Load();
    }

    /// <summary>
    /// One flag per screen in host order; index 0 is the start screen, 2 the ad screen, 3 the game
    /// screen.
    /// </summary>
    bool[] Shown() => h.screens.Select(s => s.activeSelf).ToArray();

    void Play()
    {
        // Screen 1 shows the ad screen, the car spawns about 1.02 s later and the game screen one
        // second after that, so 2.02 s covers both steps.
        h.Run("click MainController.SetScreen 1");
        h.Run("wait 2.02");
    }

    void Crash()
    {
        // Three seconds at full throttle is enough to reach the wall and trigger the crash checked
        // below.
        Play();
        h.Run("gas 1");
        h.Run("wait 3");
    }

    /// <summary>
    /// Largest distance of any vertex in the part's mesh from the same-index vertex of Host.box, so
    /// 0 means undented; the pairing relies on the mesh keeping its vertex count and order.
    /// </summary>
    float PartDent(int part) => h.main.goModel.GetChild(part).GetComponent<MeshFilter>().sharedMesh.vertices
        .Select((v, i) => (v - Host.box[i]).magnitude).Max();

    /// <summary>
    /// Prefix match against every log line, because entries carry trailing values.
    /// </summary>
    bool Logged(string start) => Debug.logs.Any(l => l.StartsWith(start));

    [Fact]
    public void LaunchShowsOnlyTheStartScreen()
    {
        Assert.Equal(new[] { true, false, false, false }, Shown());
    }

    [Fact]
    public void ChangeCarStepsWithWraparoundBothWaysAndShowsItsSprite()
    {
        // With two cars: 0 + 1 gives car1, 1 + 1 wraps to car0, and 0 − 1 wraps back to car1.
        h.Run("click MainController.ChangeCar 1");
        Assert.Equal("car1", h.main.imgCar.sprite.name);
        h.Run("click MainController.ChangeCar 1");
        Assert.Equal("car0", h.main.imgCar.sprite.name);
        h.Run("click MainController.ChangeCar -1");
        Assert.Equal("car1", h.main.imgCar.sprite.name);
    }

    [Fact]
    public void PlayShowsAnAdThenSpawnsTheChosenCarThenTheGameScreen()
    {
        h.Run("click MainController.ChangeCar 1");
        h.Run("click MainController.SetScreen 1");
        Assert.Equal(new[] { false, false, true, false }, Shown());
        Assert.True(Logged("AdMob interstitial"));
        h.Run("wait 1.02");
        Assert.Equal("Car1(Clone)", h.main.goModel.gameObject.name);
        Assert.Equal(2, h.main.screenN);
        h.Run("wait 1");
        Assert.Equal(new[] { false, false, false, true }, Shown());
    }

    [Fact]
    public void ScreenPastTheLastHidesThemAll()
    {
        // Index 4 is one past the last of the four screens.
        h.Run("click MainController.SetScreen 4");
        Assert.DoesNotContain(true, Shown());
    }

    [Fact]
    public void AcceleratorDrivesTheCarAndThePathSliderFalls()
    {
        Play();
        h.Run("gas 1");
        h.Run("wait 1");
        float z = h.main.goModel.position.z;
        Assert.True(z > 0.5f);
        Assert.InRange(h.crash.sPath.value, 0.01f, 0.99f);
        // The camera tracks the car's z exactly.
        Assert.Equal(z, h.cam.transform.position.z);
    }

    [Fact]
    public void WallHitDentsEveryPartPlaysACrashShowsFxAndRestart()
    {
        Crash();
        Transform car = h.main.goModel;
        float z = car.position.z;
        Assert.InRange(PartDent(0), 0.01f, 0.501f);
        Assert.InRange(PartDent(1), 0.01f, 0.501f);
        string sound = Debug.logs.Single(l => l.StartsWith("PlayOneShot"));
        // The last word of the sound log is a number, parsed with the invariant culture so a
        // decimal comma elsewhere cannot break it.
        Assert.InRange(float.Parse(sound.Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture), 0.8f, 1.2f);
        Assert.True(car.GetChild(0).GetChild(0).gameObject.activeSelf);
        // The fx child is switched on only in the spawned clone, not in the prefab.
        Assert.False(h.cars[0].transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(h.crash.btnRestart.activeInHierarchy);
        Assert.Equal(RigidbodyConstraints.None, car.GetComponent<Rigidbody>().constraints);
        h.Run("wait 1");
        // After the crash the car no longer moves along z.
        Assert.Equal(z, car.position.z);
    }

    [Fact]
    public void WeakHitsAndHitsOnOtherObjectsDentNothing()
    {
        Play();
        GameObject front = h.main.goModel.GetChild(0).gameObject;
        var contact = new[] { new ContactPoint { point = new Vector3(0, 0, 1) } };
        // One hit is too slow (0.5) against the wall; the other is fast (5) but against a collider
        // that is not the wall.
        front.SendMessage("OnCollisionEnter", new Collision { collider = h.wall.GetComponent<Collider>(), relativeVelocity = new Vector3(0, 0, 0.5f), contacts = contact });
        front.SendMessage("OnCollisionEnter", new Collision { collider = h.cam.AddComponent<Collider>(), relativeVelocity = new Vector3(0, 0, 5), contacts = contact });
        Assert.Equal(0, h.Dent());
        Assert.False(h.crash.btnRestart.activeInHierarchy);
    }

    [Fact]
    public void DentsBounceBackEvenOnPartsWithoutAMeshCollider()
    {
        foreach (DeformS part in h.cars[0].GetComponentsInChildren<DeformS>())
        {
            // Fast bounce-back with collider updates, so dents should recover within the extra
            // three seconds.
            part.bounceBackSpeed = 5;
            part.updateColliderOnBounce = part.updateColliderOnBounceBack = true;
        }
        Crash();
        h.Run("wait 3");
        Assert.InRange(h.Dent(), 0f, 0.01f);
    }

    [Fact]
    public void TapsThrowProjectilesOnlyOnTheGameScreen()
    {
        h.Run("tap 400 240");
        Assert.DoesNotContain(Engine.roots, r => r.name == "Projectile(Clone)");
        Play();
        h.Run("tap 400 240");
        GameObject shot = Engine.roots.Single(r => r.name == "Projectile(Clone)");
        Vector3 v = shot.GetComponent<Rigidbody>().velocity;
        Assert.True(v.z > 19 && System.Math.Abs(v.x) < 0.1f);
        h.Run("wait 2");
        // A destroyed object compares as false, so the projectile is gone within two seconds.
        Assert.False(shot);
    }

    [Fact]
    public void RestartStartsANewRound()
    {
        Crash();
        Transform first = h.main.goModel;
        h.Run("click MainController.BtnRestart_Click");
        h.Run("wait 2.02");
        Assert.False(first);
        Assert.True(h.main.goModel);
        Assert.Equal(3, h.main.screenN);
        Assert.False(h.crash.btnRestart.activeInHierarchy);
        Assert.Equal(0, h.crash.sAcs.value);
    }

    [Fact]
    public void BackShowsUnityAdsAndTheStartScreenThenQuits()
    {
        Play();
        // The first Escape returns to the start screen with a Unity Ads interstitial; the second,
        // on the start screen, quits.
        h.Run("key Escape");
        Assert.True(Logged("Unity Ads interstitial"));
        Assert.Equal(new[] { true, false, false, false }, Shown());
        Assert.False(Logged("Application.Quit"));
        h.Run("key Escape");
        Assert.True(Logged("Application.Quit"));
        // Escape pressed during the ad delay: after the pending steps run, the screen must still
        // be 0.
        h.Run("click MainController.SetScreen 1");
        h.Run("key Escape");
        h.Run("wait 2.02");
        Assert.Equal(0, h.main.screenN);
    }

    [Fact]
    public void PlayFallsBackToUnityAdsWithoutAnAdMobAd()
    {
        Engine.Clear();
        Host other = Host.Build();
        // Clearing the AdMob id before Load leaves only Unity Ads available.
        other.cam.GetComponent<AdController>().adMobInterstitialId = "";
        other.Load();
        other.Run("click MainController.SetScreen 1");
        Assert.False(Logged("AdMob interstitial"));
        Assert.True(Logged("Unity Ads interstitial"));
    }

    [Fact]
    public void MoreGamesLogsTheClickAndOpensTheStorePage()
    {
        h.Run("click MoreGames.MoreGames_Show");
        Assert.True(Logged("Analytics.CustomEvent MoreGames_Click"));
        Assert.EndsWith("id=Crash+Test+Studio", Debug.logs.Last());
    }

    [Fact]
    public void TiltShowsTheReadingAndTiltsTheObject()
    {
        h.Run("tilt 0.5 0 -0.5");
        h.Run("wait 4");
        Assert.Equal("(0.5, 0.0, -0.5)", h.tilt.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(Quaternion.Euler(45, 40, -45).ToString(), h.tilt.transform.rotation.ToString());
    }

    [Fact]
    public void DeviceRotationEasesTowardTheGyro()
    {
        // Lets the gyro easing settle before the new reading arrives.
        h.Run("wait 0.02");
        h.Run("gyro 0 90 0");
        h.Run("wait 0.1");
        // After 0.1 s the rotation is still only partway; after two more seconds it matches.
        Assert.NotEqual(Quaternion.Euler(0, 90, 0).ToString(), h.gyro.transform.rotation.ToString());
        h.Run("wait 2");
        Assert.Equal(Quaternion.Euler(0, 90, 0).ToString(), h.gyro.transform.rotation.ToString());
    }
}
