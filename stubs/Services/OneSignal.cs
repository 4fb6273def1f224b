// Stand-in for the OneSignal push SDK (OneSignal): keeps the app's notification-opened handler; the host's `push` command opens a notification through OpenNotification.
using System.Collections.Generic;
using UnityEngine;

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void NotificationReceived(OSNotification notification);

    static NotificationOpened notificationOpenedHandler;

    public class UnityBuilder
    {
        internal string appID;
        NotificationOpened openedHandler;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            openedHandler = handler;
            return this;
        }

        public UnityBuilder HandleNotificationReceived(NotificationReceived handler)
        {
            return this;
        }

        public void EndInit()
        {
            notificationOpenedHandler = openedHandler;
            Debug.Log("[Push] initialized (app " + appID + ")");
        }
    }

    public static UnityBuilder StartInit(string appID)
    {
        UnityBuilder builder = new UnityBuilder();
        builder.appID = appID;
        return builder;
    }

    // Called by the host's `push` command: the user opens a notification carrying this data.
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        if (additionalData == null)
        {
            additionalData = new Dictionary<string, object>();
        }
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, object> kv in additionalData)
        {
            parts.Add(kv.Key + "=" + kv.Value);
        }
        string text = "{" + string.Join(", ", parts) + "}";

        if (notificationOpenedHandler == null)
        {
            Debug.Log("[Push] notification opened " + text + ", but no handler is set");
            return;
        }
        Debug.Log("[Push] notification opened " + text);

        OSNotificationOpenedResult result = new OSNotificationOpenedResult();
        result.notification = new OSNotification();
        result.notification.payload = new OSNotificationPayload();
        result.notification.payload.additionalData = additionalData;
        notificationOpenedHandler(result);
    }
}
