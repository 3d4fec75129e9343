/*
 * Thin static wrappers over Android plugin calls for web views and alerts.
 */
using UnityEngine;
using Prime31;

namespace BelleBex
{
	public class Etceteras
	{
		public Etceteras()
		{
		}

		public static bool showWebPage(string url, bool showControls)
		{
			EtceteraAndroid.showWebView(url);
			return true;
		}

	    public static void inlineWebViewShow(string url, int x, int y, int width, int height) {
            EtceteraAndroid.inlineWebViewShow(url, x, y, width, height);
	    }

		public static void messaging(string title, string message, string[] buttons)
		{
			// Only the first button label is passed on, so buttons needs at least one entry.
			EtceteraAndroid.showAlert(title, message, buttons[0]);
		}
	}
}
