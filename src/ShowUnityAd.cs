/*
 * Shows a rewarded Unity Ads video after the player confirms an alert. Awake initializes the ad
 * service, Start stores an internet check's result in a static flag, and WatchVideo reads that
 * flag before calling showAd, whose callback turns the ad outcome into an int; no connection or a
 * failed show yields an editor log or an Android toast.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ShowUnityAd : MonoBehaviour
{
    public delegate void UnityAdsCallback<T>(T value);
    public string unityAdId;
    public bool isDebug = false;
   /// <summary>
   /// Shared by all instances and false until the coroutine from Start reports, so an early
   /// WatchVideo takes the failure path.
   /// </summary>
   public static bool isInternetConnected=false;

	// Use this for initialization

	void Start () {
        StartCoroutine (SFun.checkInternetConnection ((bool isConnected) => {
			isInternetConnected=isConnected;
        }));
	}

    public void alertButtonYes()
    {
        WatchVideo();
    }

    public void alertButtonNo()
    {
        
    }

    public void WatchVideo()
    {
			if (isInternetConnected)
			{
				showAd((int result) => {
                    // 0 is ShowResult.Failed; finished (1) and skipped (2) get no feedback here.
                    if (result == 0)
                    {
                        if(Application.isEditor)
                            Debug.Log("Unity AD Load failed");
                        else
                            GetComponent<AndroidExtras>().showToast(LanguageController.GetString ( "unity_failed"));
                    }
                });
			} else {
                if(Application.isEditor)
                    Debug.Log("Unity AD Load failed");
                else
                    GetComponent<AndroidExtras>().showToast(LanguageController.GetString ( "unity_failed"));
			}
    }

    void Awake()
    {
        if(Advertisement.isSupported)
        {
            Advertisement.Initialize(unityAdId, isDebug);
        }
        else
        {
            Debug.Log("Platform not supported");
        }
    }

    public static void showAd(UnityAdsCallback<int> onVideoPlayed)
    {
        string zoneId = "rewardedVideoZone";
        var options = new ShowOptions
        {
            resultCallback = result =>
            {
                    switch(result)
                    {
                        case ShowResult.Finished:
                            onVideoPlayed(1);
                            break;
                        case ShowResult.Skipped:
                            onVideoPlayed(2);
                            break;
                        case ShowResult.Failed:
                            onVideoPlayed(0);
                            break;
                    }
            }
        };

        // When no ad is ready nothing is shown and onVideoPlayed is never called, so the player
        // sees no message.
        if(Advertisement.IsReady(zoneId))
            Advertisement.Show(zoneId, options);
    }

}
