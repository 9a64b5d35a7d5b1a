/*
 * On click, plays the rewarded ad if it is ready. A finished view adds 5 coins, saves the count
 * and unlocks an achievement, while a skipped or failed view is only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class CoinsButtonScript : MonoBehaviour {

    public static string adId = "rewardedVideo";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick() {

        if (Advertisement.IsReady(adId))
        {
            ShowOptions options = new ShowOptions();
            // The reward is given only in this callback, so nothing is granted if the ad is not
            // ready or does not finish.
            options.resultCallback = HandleRewardShowResult;

            Advertisement.Show(adId, options);
        }



    }

    void HandleRewardShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:

                CoinCollideScript.numCoins += 5;
                GameControllerScript.WriteCoinsCount();

                PlayGamesScript.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
