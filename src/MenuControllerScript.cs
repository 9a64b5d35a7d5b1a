/*
 * The main menu. On start it loads the coin count and starts OneSignal push notifications with an
 * empty handler for opened notifications. Escape quits the app, Play starts game mode 0, and
 * SelectLevels loads the level list scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuControllerScript : MonoBehaviour {
    private static OneSignal.NotificationOpened ou;
    // Use this for initialization
    void Start() {
        GameControllerScript.ReadCoinsCount();
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null).HandleNotificationOpened(HandleNotificationOpened).EndInit();
        // Notifications that arrive while the app is in the foreground are shown as normal
        // notifications.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;

    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
    }

    void UpdateBackButtonStates() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }
    }

    // Update is called once per frame
    void Update () {
        this.UpdateBackButtonStates();
	}

    public void Play() {
        // Mode 0 makes LevelControllerScript spawn from the shuffled section groups instead of a
        // single level.
        GameControllerScript.gameMode = 0;
        GameControllerScript.RestartGame();
    }

    public void SelectLevels() {
        SceneManager.LoadScene("LevelsScene");
    }
}
