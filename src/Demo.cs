/*
 * Shows an in-game help window listing the control bindings, using IMGUI. OnGUI draws a toggle
 * button and, while showControlsWindow is true, a window centered on screen. The toggle button,
 * the window's Close button and holding Escape all change that one flag.
 */
using UnityEngine;

	public class Demo: MonoBehaviour
	{
		private bool showControlsWindow=true;
		
		
		// Use this for initialization
		void Start ()
		{
		
		}
		
		// Update is called once per frame
		void Update ()
		{
			
		}
		
		void OnGUI()
		{
			if (GUI.Button(new Rect(5,5,100,50), "Controls"))
			{
				showControlsWindow = !showControlsWindow;
			}
			if (Input.GetKey(KeyCode.Escape))
			{
				showControlsWindow=false;
			}
			
			if( showControlsWindow )
			{
				float w=400f;
				float h=250f;
				// Centers the window on screen: on a 1920x1080 screen its corner lands at (760,
				// 415).
				Rect windowRect = new Rect((Screen.width/2)-(w/2),(Screen.height/2)-(h/2),w,h);
				windowRect = GUILayout.Window (0, windowRect, ControlsWindow, "Controls");
			}
			
		}
		
		
		void ControlsWindow( int windowID )
		{
			GUILayout.Label("Movement:\t\t WASD");
			GUILayout.Label("Aim:\t\t\t\t\t Mouse");
			GUILayout.Label("Fire:\t\t\t\t\t Left Mouse");
			GUILayout.Label("Lock Cursor:\t\t Escape/Middle Mouse");
			GUILayout.Label("Switch Weapon:\t Numbers 1-9 OR Mouse Scrollwheel");
			GUILayout.Label("Reload:\t\t\t\t R");
			GUILayout.Label("Sprint:\t\t\t\t Left Shift");
			GUILayout.Label("Jump:\t\t\t\t Spacebar");
			if (GUILayout.Button("Close"))
			{
				showControlsWindow = false;
			}
		}
		
	}
