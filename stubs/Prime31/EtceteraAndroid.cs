// Stands in for the Prime31 Etcetera Android plug-in: alerts, progress dialog, gallery and e-mail composer.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public class Alert
        {
            public string Title;
            public string Message;
            public string[] Buttons;
        }

        // the alert on screen until the host presses one of its buttons (EtceteraAndroidManager.alertButtonClicked)
        public static Alert PendingAlert { get; internal set; }
        public static bool ProgressDialogShown { get; private set; }

        public static void showAlert(string title, string message, string negativeButton, string positiveButton)
        {
            PendingAlert = new Alert { Title = title, Message = message, Buttons = new[] { negativeButton, positiveButton } };
            Debug.Log("ALERT: " + title + " - " + message + " [" + negativeButton + "/" + positiveButton + "]");
        }

        /// <summary>
        /// Only sets ProgressDialogShown; unlike the plug-in, nothing appears on screen.
        /// </summary>
        public static void showProgressDialog(string title, string message)
        {
            ProgressDialogShown = true;
        }

        public static void hideProgressDialog()
        {
            ProgressDialogShown = false;
        }

        /// <summary>
        /// Copies into persistentDataPath/gallery, not the device gallery the plug-in uses; a
        /// missing file gives false.
        /// </summary>
        public static bool saveImageToGallery(string pathToPhoto, string title)
        {
            if (!File.Exists(pathToPhoto))
                return false;
            string target = Path.Combine(Folder("gallery"), Path.GetFileName(pathToPhoto));
            File.Copy(pathToPhoto, target, true);
            Debug.Log("Saved to gallery: " + target);
            return true;
        }

        /// <summary>
        /// Writes a numbered draft under persistentDataPath/outbox rather than opening the device's
        /// e-mail composer as the plug-in does.
        /// </summary>
        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
        {
            string draft = NewFile("outbox", "email");
            bool attached = File.Exists(attachmentFilePath);
            if (attached)
                File.Copy(attachmentFilePath, draft + "-" + Path.GetFileName(attachmentFilePath), true);
            File.WriteAllText(draft + ".txt", "To: " + toAddress + "\nSubject: " + subject + "\nAttachment: " +
                (attached ? attachmentFilePath : "(missing) " + attachmentFilePath) + "\n\n" + text + "\n");
            Debug.Log("E-mail draft written: " + draft + ".txt");
        }

        // persistentDataPath/<name>, created when missing
        internal static string Folder(string name)
        {
            string dir = Path.Combine(Application.persistentDataPath, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        // a free path (without extension) such as .../outbox/email-3
        internal static string NewFile(string folder, string prefix)
        {
            string dir = Folder(folder);
            int n = 1;
            while (Directory.GetFiles(dir, prefix + "-" + n + ".*").Length > 0 || Directory.GetFiles(dir, prefix + "-" + n + "-*").Length > 0)
                n++;
            return Path.Combine(dir, prefix + "-" + n);
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;

        // the host's part: the player pressed a button of the pending alert
        public static void alertButtonClicked(string buttonText)
        {
            EtceteraAndroid.PendingAlert = null;
            if (alertButtonClickedEvent != null)
                alertButtonClickedEvent(buttonText);
        }
    }
}
