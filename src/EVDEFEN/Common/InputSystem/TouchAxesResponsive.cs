/*
 * Drag pad that measures each move from the last counted position instead of the start point. The
 * values follow the finger's recent motion and drop to zero once it stops.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GALTARIO.Common.InputSystem
{
	public class TouchAxesResponsive : TouchAxes
	{
		private Vector2 _prevPosition;

		public override void ListenToTouch( Touch touch )
		{
			base.ListenToTouch( touch );

			// The first move is measured from the touch's start point.
			_prevPosition = _initialPosition;
		}

		public override void ReleaseTouch( Touch touch )
		{
			base.ReleaseTouch( touch );

			_prevPosition = Vector2.zero;
		}

		public override void ProcessTouchEvent( Touch touch )
		{
			if ( !IsBeingTouched || touch.fingerId != _registeredTouchId )
			{
				return;
			}
			
			if ( touch.phase == TouchPhase.Stationary )
			{
				// Unlike the base pad, holding still clears the values.
				_xAxis = 0;
				_yAxis = 0;
				return;
			}
			
			if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				ReleaseTouch( touch );
				return;
			}
			
			Vector2 finalTouchPosition = touch.position;
			
			if ( !EnableXAxes )
			{
				finalTouchPosition.x = _initialPosition.x;
			}
			
			if ( !EnableYAxes )
			{
				finalTouchPosition.y = _initialPosition.y;
			}
			
			Vector2 diff = finalTouchPosition - _prevPosition;
			float distance = diff.magnitude;
			
			// _prevPosition is not updated here, so small moves add up. With MinRadius 20, two
			// moves of 12 px each give zero and then a distance of 24.
			if ( distance < MinRadius )
			{
				_xAxis = 0;
				_yAxis = 0;
				return;
			}
			
			float angleToInput = Mathf.Atan2( diff.y, diff.x ) * 180.0f / 3.1415927f;  //<-- in degrees
			float angleInRadians = ( 3.1415927f / 180.0f ) * angleToInput;
			
			_yAxis = Mathf.Sin( angleInRadians );
			_xAxis = Mathf.Cos( angleInRadians );
			
			// Attempt to gradute it
			if ( distance < MaxRadius )
			{
				_xAxis *= distance / MaxRadius;
				_yAxis *= distance / MaxRadius;
			}
			
			_xAxis = (float) Math.Round( _xAxis, 4 );
			_yAxis = (float) Math.Round( _yAxis, 4 );
			Debug.Log( "Distance: " + distance + " x: " + _xAxis + " y: " + _yAxis);

			// Save last Position
			_prevPosition = finalTouchPosition;

			if ( TouchCursor != null )
			{
				if ( distance < CursorAreaRadius )
				{
					TouchCursor.rectTransform.position = touch.position;
				}
				else
				{
					// The offset follows the latest move, but the cursor is anchored at the
					// original start point.
					TouchCursor.rectTransform.position = _initialPosition + ( diff.normalized * CursorAreaRadius );
				}
			}
		}
	}
}
