/*
 * Empty joystick: every axis reads 0 and every button query returns false, so callers can poll it
 * the same way as any other VirtualJoystick.
 */
using UnityEngine;

namespace GALTARIO.Common.InputSystem
{
	public class NullJoystick : VirtualJoystick
	{
		/// <summary>
		/// Only the number comes from the caller; the base gets null and a fixed name.
		/// </summary>
		public NullJoystick( int number ) : base( null, "NullJoystick", number )
		{

		}

		public override float XAxis
		{
			get
			{
				return 0;
			}
		}

		public override float YAxis
		{
			get
			{
				return 0;
			}
		}

		public override bool AnyKey
		{
			get
			{
				return false;
			}
		}

		public override float GetAxis( VirtualKey key )
		{
			return 0;
		}

		public override bool GetButton( VirtualKey key )
		{
			return false;
		}

		public override bool GetButtonUp( VirtualKey key )
		{
			return false;
		}

		public override bool GetButtonDown( VirtualKey key )
		{
			return false;
		}
	}
}
