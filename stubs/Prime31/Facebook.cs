// Stands in for the Prime31 Facebook plug-in (Facebook.instance.postImage, FacebookManager events, FacebookComboUI, P31Error).
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();

        // writes the image and the message to persistentDataPath/outbox, then calls completionHandler(error, result)
        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            string post;
            try
            {
                post = EtceteraAndroid.NewFile("outbox", "facebook");
                File.WriteAllBytes(post + ".png", image);
                File.WriteAllText(post + ".txt", message);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.Log("Facebook: post failed, " + e.Message);
                completionHandler(e.Message, null);
                return;
            }
            Debug.Log("Facebook: posted " + post + ".txt");
            completionHandler(null, post + ".txt");
        }
    }

    public static class FacebookManager
    {
        /// <summary>
        /// Nothing here raises these events, so their handlers never run; the plug-in fires them
        /// when a login, dialog, reauthorization or share dialog fails.
        /// </summary>
        public static event Action<P31Error> loginFailedEvent;
        public static event Action<P31Error> dialogFailedEvent;
        public static event Action<P31Error> reauthorizationFailedEvent;
        public static event Action<P31Error> shareDialogFailedEvent;
    }

    public class FacebookComboUI
    {
        public static string screenshotFilename = "screenshot.png";
    }

    public class P31Error
    {
    }
}
