/*
 * Static helpers that send Unity Analytics custom events for completed deliveries and button
 * clicks, and set the user's gender and birth year.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class QMAnalytics
{
    public static void CompleteDelivery(double fidelity, float time, string levelName, int number)
    {
        // The event name and parameter keys are what Analytics records, so changing them changes
        // the reported event.
        string eventName = "FrameDelivery";
        IDictionary<string, object> eventParameters = new Dictionary<string, object>()
        {
            { "levelName", levelName },
            { "fidelity", fidelity },
            { "time", time },
            { "levelNumber", number}
        };
        Analytics.CustomEvent(eventName, eventParameters);
    }

    public static void ButtonClicked(string name)
    {
        string eventName = "ButtonClicked";
        IDictionary<string, object> eventParameters = new Dictionary<string, object>()
        {
            { "buttonName", name },
        };
        Analytics.CustomEvent(eventName, eventParameters);
    }

    public static void SetUserData(int birthyear, string gender)
    {
        Gender g;
        // Matching is exact and case-sensitive. Only "male" and "female" map to genders; anything
        // else, including null, becomes Unknown.
        switch (gender)
        {
            case "male":
                g = Gender.Male;
                break;
            case "female":
                g = Gender.Female;
                break;
            default:
                g = Gender.Unknown;
                break;
        }
        Analytics.SetUserGender(g);
        Analytics.SetUserBirthYear(birthyear);
    }
} 
