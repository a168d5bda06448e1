using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI.Window;

public class CaptureScreenshot : MonoBehaviour
{
	/// <summary>
	/// Capture the screenshot?
	/// </summary>
	public bool capturing;

	/// <summary>
	/// Example: {currentPath}-myscreenshot-000.png
	/// </summary>
	public string imageName = "galtario_captured";

	/// <summary>
	/// Hides the screenshot label after n seconds
	/// </summary>
	private float hideTimeDelay = 1;

	/// <summary>
	/// Where to save the images
	/// </summary>
	public string imageFolder;

	/// <summary>
	/// Current image number to be captured.
	/// </summary>
	public int imageIndex;
	
	/// <summary>
	/// Crate a special file with a custom resolution.
	/// </summary>
	public int superSize = 1;
	
	/// <summary>
	/// Will keep the screenshots (and they won't be overwritten until the next play session)?
	/// </summary>
	public bool preserveImages = true;

	/// <summary>
	/// Custom style for the label render.
	/// </summary>
	public GUIStyle labelStyle = new GUIStyle ();

	private float showTime;
	private float hideTime;

	/// <summary>
	/// The label position: starting after five pixels from the screen position 0x0.
	/// </summary>
	private Rect labelPos = new Rect (5, 5, 500, 50);

	#region MonoBehaviour

	/// <summary>
	/// Check out old screenshots, determining the last one.
	/// </summary>
	void Awake ()
	{
		// The label spans the full screen width, one sixth of the way down, replacing the field's
		// default rect.
		labelPos = new Rect (0, Screen.height / 6, Screen.width, 50);
		imageIndex = 0;
		imageFolder = Application.persistentDataPath;

		var files = System.IO.Directory.GetFiles (imageFolder, imageName + "-*.png");

		var deletedFiles = 0;
		var lastIndex = 0;
		if (preserveImages)
		{
			// The full calendar date is compared, so only files created today are kept.
			var date = System.DateTime.Now.Date;
			//going for each file
			foreach (var file in files)
			{
				//is older than today, delete it
				if (System.IO.File.GetCreationTime (file).Date != date)
				{
					System.IO.File.Delete (file);
					deletedFiles++;
				}
				else
				{
					//Updating to the new index
					var name = System.IO.Path.GetFileName (file);
					//if it's old >[imageName]-000.png
					var parts = name.Split ('-');
					int index;

					// The index is the second part, e.g. "007" in the current "name-007-View.png"
					// format.
					if (parts.Length >= 2 && int.TryParse (parts [1], out index) && index > lastIndex)
					{
						lastIndex = index;
					}
				}
			}
			// The next capture is numbered one past the highest index found, because the index is
			// incremented before use.
			imageIndex = lastIndex;
		}
		else if (files.Length > 0)
		{
			//Deleting all
			foreach (var file in files)
			{
				System.IO.File.Delete (file);
				deletedFiles++;
			}
		}

		if (deletedFiles > 0)
		{
			// Reports only the files that were deleted.
			Debug.LogWarning ("Deleted " + deletedFiles + " old files");
		}
	}

	/// <summary>
	/// Capture is only requested here; the shot itself is taken in LateUpdate, so the request and
	/// the capture happen in different callbacks.
	/// </summary>
	void OnGUI ()
	{
		//Here we get the trigger to capture an image (pressing Print / SysReq or F6).
		//To avoid multiple capturing we check if it's not capturing
		if (!capturing && Event.current.type == EventType.KeyUp)
		{
			if ((Event.current.keyCode == KeyCode.Print)
			    || (Event.current.keyCode == KeyCode.SysReq)
			    || (Event.current.keyCode == KeyCode.F6))
			{
				capturing = true;
			}
		}
		// hideTime set to 0 means no label is showing; LateUpdate arms it after each capture.
		if (hideTime != 0)
		{
			//Is just updating the overlay screenshot captured label
			if (Time.realtimeSinceStartup > showTime)
			{
				if (Time.realtimeSinceStartup > hideTime)
				{
					hideTime = 0;
				}
				else
				{
					// The style is filled in lazily on first display, and only when no font size
					// was set in the inspector.
					if (labelStyle.fontSize == 0)
					{
						//Just setting the label style
						labelStyle.normal.textColor = Color.yellow;
						labelStyle.fontStyle = FontStyle.Bold;
						labelStyle.fontSize = 24;
						labelStyle.alignment = TextAnchor.UpperCenter;
					}
					GUI.Label (labelPos, "C A P T U R I N G   S C R E E N S H O T !", labelStyle);
				}
			}
		}
	}

	void LateUpdate ()
	{
		//If it was decided to take a screenshot
		if (capturing)
		{
			// Cleared first so each request yields exactly one screenshot.
			capturing = false;

            string currentView = "NoView";
		    if (UnitySingleton<WindowManager>.Instance != null && UnitySingleton<WindowManager>.Instance.CurrentWindow != null)
		    {
                currentView = UnitySingleton<WindowManager>.Instance.CurrentWindow.name;
		    }
		    else
		    {
		        currentView = Application.loadedLevelName;
		    }


			// Names look like name-001-View.png inside the image folder; ++imageIndex makes the first
			// capture of a fresh session 001.
			var finalName = System.IO.Path.Combine (imageFolder, string.Format ("{0}-{1:000}-{2}.png", imageName, ++imageIndex, currentView));

			Debug.LogWarning ("Print " + finalName);

			Application.CaptureScreenshot (finalName, superSize);

			//Make the text appear and disappear accordingly
			showTime = Time.realtimeSinceStartup + .2f;
			hideTime = showTime + hideTimeDelay;
		}

	}

	#endregion
}
