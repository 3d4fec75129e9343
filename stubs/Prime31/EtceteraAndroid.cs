// Stand-in for Prime31.EtceteraAndroid (the Prime31 Android plugin for native alerts, web views and the share sheet): there is no
// device here, so each call records what the device would show in Shown (and logs it).
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public partial class EtceteraAndroid
    {
        /// <summary>What the device would have shown, oldest first, e.g. "webview https://a.b".</summary>
        public static readonly List<string> Shown = new List<string>();

        public static void showAlert(string title, string message, string positiveButton)
        {
            Record("alert " + title + " | " + message + " | " + positiveButton);
        }

        public static void showWebView(string url)
        {
            Record("webview " + url);
        }

        public static void inlineWebViewShow(string url, int x, int y, int width, int height)
        {
            Record("inline webview " + url + " at " + x + "," + y + " size " + width + "x" + height);
        }

        public static void share(string text, string imagePath)
        {
            Record("share " + text + (imagePath != null ? " | " + imagePath : string.Empty));
        }

        private static void Record(string shown)
        {
            Shown.Add(shown);
            Debug.Log("EtceteraAndroid: " + shown);
        }
    }
}
