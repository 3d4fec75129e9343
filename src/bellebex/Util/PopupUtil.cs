/*
 * Turns a pipe-separated message into a title, body and button label, then shows a one-button
 * modal popup whose button runs the given callback.
 */
using UnityEngine;
using bellebex.unity;
using bellebex.ui;
using System;


namespace BelleBex.Util {
	public class PopupUtil {

		public PopupUtil() {

		}

		public static void CreatePopup( GameObject sender, string message, Action popupactions )
		{
			
			var title = string.Empty;
			var body = string.Empty;
			var okLabel = "OK";
	
			// A null message shows an empty title and body with an OK button.
			if( message != null )
			{
				string[] lineArray = message.Split( '|' );
		
				title = "ELBETIA RaceView Mobile";
						
				// Example: "Oops|Try again" gives title Oops and body Try again; a third part
				// replaces OK, and any later parts are ignored.
				if( lineArray.Length == 1 )
				{
					body = lineArray[0];
				}
				else if( lineArray.Length == 2 )
				{
					title = lineArray[0];
					body = lineArray[1];
				}
				else
				{
					title = lineArray[0];
					body = lineArray[1];
					okLabel = lineArray[2];
				}

			}		
			
			var buttons = new ModalDialoguePopup.Button[]
				{
					new ModalDialoguePopup.DefaultBackButton(okLabel, popupactions),
				};
			
			SceneSingleton<ModalDialogueController>.Instance
				.ShowPopup( title, body, buttons );
		}

	}
}
