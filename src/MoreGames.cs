/*
 * Opens a store developer page for the set account, with spaces turned into plus signs, and logs
 * an analytics event on each click.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {

    [Header("ACCOUNT NAME")]
    public string account;
    [Header("MARKET URL")]
    public string url = "https://play.google.com/store/apps/developer?id=";

    void Awake()
    {
        account = account.Replace(" ", "+");
    }

    public void MoreGames_Show()
    {
        UnityEngine.Analytics.Analytics.CustomEvent("MoreGames_Click", null);
        Application.OpenURL(url + account);
    }
}
