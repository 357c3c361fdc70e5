/*
 * Saves a numbered PNG screenshot into the Screenshots folder whenever F9 is pressed.
 */
using UnityEngine;
using System.IO;

public class TakeScreenshot : MonoBehaviour 
{
	int screenshotCount;

	string screenshotPath = "Screenshots/";

	void LateUpdate () 
	{	
		if (Input.GetKeyDown (KeyCode.F9)) 
		{
			string filename;

			// The counter skips past numbers whose files already exist, so screenshots from
			// earlier sessions are not overwritten.
			do
			{
				screenshotCount++;
				filename = screenshotPath + "screenshot" + screenshotCount + ".png";
			} while ( File.Exists ( filename ) == true );

			Directory.CreateDirectory ( screenshotPath );


			// A supersize factor of 1 captures at the screen's own resolution.
			Application.CaptureScreenshot(filename, 1);

		}
	}
}
