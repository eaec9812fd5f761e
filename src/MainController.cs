/*
 * Switches UI screens in goScreen by index, where 0 is start, 2 loading and 3 game, and spawns the
 * chosen car. Choosing 1 goes straight on to 2, which shows an interstitial and runs LoadingScene.
 * After one second that replaces any old car with prefCar[carId], and a second later it opens
 * screen 3. Each frame this object follows the car along z, and Escape quits from the start screen
 * or else returns to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class MainController : MonoBehaviour {

    public WebCamTexture webCamTexture;
    public RawImage imgCam;
    public GameObject[] goScreen;
    public Sprite[] sCar;
    public Image imgCar;
    private int carId;
    public GameObject[] prefCar;
    public Transform goModel;
    bool isGyroAvaliable;
    public float speed = 3;
    public float distance = 2;
    public int screenN = 1; //0-start, 1-menu, 2-loading, 3-game

    private void Awake()
    {
        SetScreen(0);
    }

    /// <summary>
    /// Wraps at both ends of sCar: with 3 sprites, +1 from 2 gives 0 and -1 from 0 gives 2. prefCar
    /// uses the same index, so it needs at least as many entries.
    /// </summary>
    public void ChangeCar(int addId)
    {
        carId += addId;

        if (carId >= sCar.Length)
        {
            //back from end
            carId = 0;
        }
        if (carId < 0)
        {
            carId = sCar.Length - 1;
        }
        imgCar.sprite = sCar[carId];
        imgCar.SetNativeSize();
    }

    public void SetScreen(int number)
    {
        screenN = number;
        foreach (GameObject oneScreen in goScreen)
        {
            if (oneScreen != null)
            {
                oneScreen.SetActive(false);
            }
        }
        if (goScreen.Length > number)
        {
            if (goScreen[number] != null)
            {
                goScreen[number].SetActive(true);
            }
        }

        if (number == 2)
        {
            AdController.ShowInterstitial(true);
            StartCoroutine("LoadingScene");
        }

        if (number == 1)
        {
            SetScreen(2);
        }

    }

    IEnumerator LoadingScene()
    {
        isGyroAvaliable = false;
        SensorHelper.ActivateRotation();
        yield return new WaitForSeconds(1);
        if (goModel != null)
        {
            Destroy(goModel.gameObject);
        }
        goModel = Instantiate(prefCar[carId]).transform;
        isGyroAvaliable = true;
        yield return new WaitForSeconds(1);
        SetScreen(3);
    }

    public void BtnRestart_Click()
    {
        SetScreen(2);
    }

    // Update is called once per frame
    void Update () {
	    if (goModel)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, goModel.position.z);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BtnExit_Click();
        }
    }

    public void BtnExit_Click()
    {
        if (screenN == 0)
        {
            //Quit Game
            Application.Quit();
        }
        else
        {
            AdController.ShowInterstitial(AdController.ADProvider.UnityAD);
            // Stops a pending LoadingScene so it cannot spawn a car or open the game screen after
            // the player has left.
            StopCoroutine("LoadingScene");
            SetScreen(0);
        }
    }

    

}
