// Stand-in for the Facebook plug-in (FacebookAndroid, FacebookManager): a plain sign-in service that prints what it does.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
    public static int DialogsShown;
    private static bool session;

    public static void init(bool printDebug)
    {
    }

    /// <summary>
    /// Opens the session and raises sessionOpenedEvent at once; the real plug-in first signs the
    /// user in through Facebook, asynchronously.
    /// </summary>
    public static void login()
    {
        session = true;
        Debug.Log("Facebook: session opened");
        FacebookManager.OpenSession();
    }

    public static bool isSessionValid()
    {
        return session;
    }

    public static void showDialog(string method, Dictionary<string, string> parameters)
    {
        DialogsShown++;
        string text = "Facebook: dialog " + method;
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            text += " " + parameter.Key + "=\"" + parameter.Value + "\"";
        }
        Debug.Log(text);
    }

    public static void Reset()
    {
        session = false;
        DialogsShown = 0;
    }
}

public static class FacebookManager
{
    public static event Action sessionOpenedEvent;

    internal static void OpenSession()
    {
        if (sessionOpenedEvent != null)
        {
            sessionOpenedEvent();
        }
    }
}
