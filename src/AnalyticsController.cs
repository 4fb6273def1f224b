/*
 * Forwards game events to the Flurry analytics plugin: Init starts the session and logs a start
 * event, the sendEvent overloads log plain or parameterised events, and the timed pair opens an
 * event and later closes it under the same name. Parameters become a name-to-text dictionary
 * through AParameter.getValue; isDebug only adds console logging.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics controller.
/// </summary>
public static class AnalyticsController
{
    /// <summary>
    /// Starts false and nothing here changes it, so the log branches below stay silent.
    /// </summary>
    private static bool isDebug = false;

    public static void Init()
    {
        KHD.FlurryAnalytics.Instance.StartSession("YOUR_FLURRY_IOS_API_KEY", "YOUR_FLURRY_ANDROID_API_KEY", true);
        KHD.FlurryAnalytics.Instance.LogEvent("Start_Session");
    }

    public static void sendEvent(string eventName)
    {
        if (isDebug)
        {
            Debug.Log("Loggin event - " + eventName);
        }

        if (KHD.FlurryAnalytics.Instance != null)
        {
            KHD.FlurryAnalytics.Instance.LogEvent(eventName);
        }
    }


    public static void sendEvent(string eventName, params AParameter[] p)
    {
        if (isDebug)
        {
            Debug.Log("Loggin event - " + eventName);
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();

        for (int i = 0; i < p.Length; i++)
        {
            // Dictionary.Add throws ArgumentException on a repeated name, so each parameter name
            // must be unique within one call.
            parameters.Add(p[i].name, p[i].getValue());
            if (isDebug)
            {
                Debug.Log("param event - " + p[i].name + " value - " + p[i].getValue() + " dic Lenght = " + parameters.Count);
            }
        }

        KHD.FlurryAnalytics.Instance.LogEventWithParameters(eventName, parameters);
    }

    public static void sendTimedEvent(string eventName)
    {
        if (isDebug)
        {
            Debug.Log("Loggin timed event - " + eventName);
        }
        // The true flag starts a timed event, which stopTimedEvent ends by passing the same name.
        KHD.FlurryAnalytics.Instance.LogEvent(eventName, true);
    }

    public static void stopTimedEvent(string eventName)
    {
        if (isDebug)
        {
            Debug.Log("stop Loggin timed event - " + eventName);
        }
        KHD.FlurryAnalytics.Instance.EndTimedEvent(eventName, null);
    }

    public static void stopTimedEvent(string eventName, params AParameter[] p)
    {
        if (isDebug)
        {
            Debug.Log("stop Loggin timed event - " + eventName);

        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();

        for (int i = 0; i < p.Length; i++)
        {
            parameters.Add(p[i].name, p[i].getValue());
            if (isDebug)
            {
                Debug.Log("param event - " + p[i].name + " / value - " + p[i].getValue() +" / dic Lenght = "+parameters.Count);
            }
        }

        // Parameters given here are attached when the timed event ends rather than when it starts.
        KHD.FlurryAnalytics.Instance.EndTimedEvent(eventName, parameters);
    }

}
