/*
 * Shows Unity Ads videos and pays coins through a caller-supplied callback, keeping one persistent
 * instance across scene loads. Awake initializes the SDK and restores a per-day view count from
 * the PlayerPrefs key "adsunity". That key holds the year, month and day run together, a colon,
 * then the count. Each finished or failed view raises and saves that count, and the reward drops
 * once the count reaches 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    static AdManager mInstance = null;

    /// <summary>
    /// Overwritten by every ShowAd call, so only the latest caller receives the reward.
    /// </summary>
    private GlobalFunction.IntEvent onSuccessEvent;

    public static AdManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = GameObject.FindObjectOfType<AdManager>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        if (mInstance)
        {
            Destroy(this.gameObject);
        }
        else
        {
            mInstance = this;
            Advertisement.Initialize(GlobalVariable.unityadsrewardvideo, false);
            string key_playerprefs = PlayerPrefs.GetString("adsunity", string.Empty);
            if (key_playerprefs.Equals(string.Empty))
            {
                GlobalVariable.numbercalladsunity = 0;
                string _key_playerprefs = DateTime.Now.Year + string.Empty + DateTime.Now.Month + string.Empty + DateTime.Now.Day + ":" + 0;
                PlayerPrefs.SetString("adsunity", _key_playerprefs);
            }
            else
            {
                string date = DateTime.Now.Year + string.Empty + DateTime.Now.Month + string.Empty + DateTime.Now.Day;
                // The saved count is reused only when the stored date part matches today;
                // otherwise it restarts at 0 and is written back.
                if (date.Equals(key_playerprefs.Split(':')[0]))
                {
                    GlobalVariable.numbercalladsunity = int.Parse(key_playerprefs.Split(':')[1]);
                }
                else
                {
                    GlobalVariable.numbercalladsunity = 0;
                    string _key_playerprefs = DateTime.Now.Year + string.Empty + DateTime.Now.Month + string.Empty + DateTime.Now.Day + ":" + 0;
                    PlayerPrefs.SetString("adsunity", _key_playerprefs);
                }
            }
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void ShowAd(GlobalFunction.IntEvent onSuccessEvent, string zone = "")
    {
        this.onSuccessEvent = onSuccessEvent;
        // An empty zone is passed to the SDK as null instead of an empty placement id.
        if (string.Equals(zone, string.Empty))
        {
            zone = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        // When the placement isn't ready, nothing is shown and the stored callback is not invoked.
        if (Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
    }

    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Unity Ads Finished");
                // The counter is raised before the reward is chosen, so the fifth finished view of
                // a day already pays 50 instead of 100: count 4 becomes 5, and 5 >= 5.
                GlobalVariable.numbercalladsunity++;
                string _key_playerprefs = DateTime.Now.Year + string.Empty + DateTime.Now.Month + string.Empty + DateTime.Now.Day + ":" + GlobalVariable.numbercalladsunity;
                PlayerPrefs.SetString("adsunity", _key_playerprefs);
                int coin_reward_finished = 100;
                if (GlobalVariable.numbercalladsunity >= 5)
                {
                    coin_reward_finished = 50;
                }
                onSuccessEvent.Invoke(coin_reward_finished);
                break;
            case ShowResult.Failed:
                GlobalVariable.numbercalladsunity++;
                string _key_playerprefs_1 = DateTime.Now.Year + string.Empty + DateTime.Now.Month + string.Empty + DateTime.Now.Day + ":" + GlobalVariable.numbercalladsunity;
                PlayerPrefs.SetString("adsunity", _key_playerprefs_1);
                // Failed shows also count toward the daily limit and pay 50, or 10 from the fifth
                // view on.
                int coin_reward_failed = 50;
                if (GlobalVariable.numbercalladsunity >= 5)
                {
                    coin_reward_failed = 10;
                }
                onSuccessEvent.Invoke(coin_reward_failed);
                break;
            case ShowResult.Skipped:
                Debug.Log("I swear this has never happened to me before");
                break;

        }
    }

    private IEnumerator WaitForAd()
    {
        // Remembers the current scale so it can be restored after the ad; yield return null still
        // resumes every frame while timeScale is 0.
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        // Waits one frame so the ad has a chance to start before isShowing is polled.
        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }
}
