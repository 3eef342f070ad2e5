// Stands in for the Prime31 Twitter plug-in (TwitterCombo calls, TwitterManager events).
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
    public static class TwitterCombo
    {
        private static bool loggedIn;
        // the player turns the login dialog down; only a test's own call sets it
        public static bool RefuseLogin;

        /// <summary>
        /// Ignores both keys, unlike the plug-in, which uses them to reach Twitter.
        /// </summary>
        public static void init(string consumerKey, string consumerSecret)
        {
        }

        public static bool isLoggedIn()
        {
            return loggedIn;
        }

        /// <summary>
        /// Shows no dialog: it logs in at once and raises the success event, or the failure event
        /// when RefuseLogin is set.
        /// </summary>
        public static void showLoginDialog()
        {
            if (RefuseLogin)
            {
                Debug.Log("Twitter: login refused");
                TwitterManager.LoginFailed("login refused");
                return;
            }
            loggedIn = true;
            Debug.Log("Twitter: logged in");
            TwitterManager.LoginSucceeded("player");
        }

        // writes the post (text and a copy of the image) to persistentDataPath/outbox
        public static void postStatusUpdate(string status, string pathToImage)
        {
            if (!File.Exists(pathToImage))
            {
                Debug.Log("Twitter: post failed, no image at " + pathToImage);
                TwitterManager.RequestDone(false, "image not found: " + pathToImage);
                return;
            }
            string post = EtceteraAndroid.NewFile("outbox", "twitter");
            File.Copy(pathToImage, post + Path.GetExtension(pathToImage), true);
            File.WriteAllText(post + ".txt", status);
            Debug.Log("Twitter: posted " + post + ".txt");
            TwitterManager.RequestDone(true, post + ".txt");
        }
    }

    public static class TwitterManager
    {
        public static event Action<string> loginSucceededEvent;
        public static event Action<string> loginFailedEvent;
        public static event Action<object> requestDidFinishEvent;
        public static event Action<object> requestDidFailEvent;

        internal static void LoginSucceeded(string userName)
        {
            if (loginSucceededEvent != null)
                loginSucceededEvent(userName);
        }

        internal static void LoginFailed(string error)
        {
            if (loginFailedEvent != null)
                loginFailedEvent(error);
        }

        internal static void RequestDone(bool finished, object result)
        {
            Action<object> e = finished ? requestDidFinishEvent : requestDidFailEvent;
            if (e != null)
                e(result);
        }
    }
}
