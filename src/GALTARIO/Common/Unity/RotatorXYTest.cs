/*
 * Steps a RotatorX and a RotatorY every frame while the configured keys are held, by
 * horizontalDegrees and verticalDegrees per frame.
 */
using UnityEngine;

namespace GALTARIO.Common.Unity
{
	public class RotatorXYTest : MonoBehaviour
	{
		public RotatorX rotatorX;
		public RotatorY rotatorY;

		public float horizontalDegrees = 1.0f;
		public float verticalDegrees = 1.0f;

		public KeyCode left = KeyCode.Keypad7;
		public KeyCode right = KeyCode.Keypad9;
		public KeyCode up = KeyCode.Keypad6;
		public KeyCode down = KeyCode.Keypad4;
		

		void Awake()
		{
			// Fields left empty in the inspector fall back to components on this GameObject; if
			// none is found, Update skips that rotator.
			if ( rotatorX == null )
			{
				rotatorX = this.GetComponent<RotatorX>();
			}
			if ( rotatorY == null )
			{
				rotatorY = this.GetComponent<RotatorY>();
			}
		}
		
		// Update is called once per frame
		void Update()
		{
			if ( rotatorX != null )
			{
				if ( Input.GetKey( left ) )
				{
					rotatorX.RotateLeft(horizontalDegrees);
				}
				if ( Input.GetKey( right ) )
				{
					rotatorX.RotateRight(horizontalDegrees);
				}
				
			}
			
			if ( rotatorY != null )
			{
				if ( Input.GetKey( up ) )
				{
					rotatorY.RotateUp(verticalDegrees);
				}
				if ( Input.GetKey( down ) )
				{
					rotatorY.RotateDown(verticalDegrees);
				}			
			}
		}
	}
}
