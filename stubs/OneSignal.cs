// Stand-in for the OneSignal push notification SDK. There is no push server: EndInit keeps the
// handler and logs the set-up; no notification ever arrives.
using UnityEngine;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    /// <summary>The handler kept by the last EndInit.</summary>
    public static NotificationOpened notificationOpened;

    public static Builder StartInit(string appId, string googleProjectNumber) => new Builder { appId = appId };

    public class Builder
    {
        internal string appId;
        private NotificationOpened handler;

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            this.handler = handler;
            return this;
        }

        public void EndInit()
        {
            notificationOpened = handler;
            Engine.Log("OneSignal: set up for " + appId);
        }
    }
}
