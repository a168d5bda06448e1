/*
 * Turns a drag on the pad into x and y values between -1 and 1. ListenToTouch records the start
 * point, ProcessTouchEvent measures each later position of the same finger against it, and
 * ReleaseTouch zeroes the values and sends the cursor back. GetX and GetY return the last computed
 * values. An optional cursor image follows the finger but stays within CursorAreaRadius of the
 * start point.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace GALTARIO.Common.InputSystem
{
	public class TouchAxes : ITouchElement
	{
		public Image 		TouchCursor;
		public bool 		AutoHideCursor;
		public float 		CursorAreaRadius = 50.0f;
		public bool 		EnableXAxes = true;
		public bool 		EnableYAxes = true;
		public float 		MinRadius = 20.0f;
		public float 		MaxRadius = 100.0f;

		protected Vector2		_cursorInitialPos;
		protected Vector2 		_initialPosition;
		protected float			_xAxis;
		protected float			_yAxis;
        
		// Use this for initialization
		void Start () 
		{
			if ( TouchCursor != null )
			{
				// Copy initial cursor position
				_cursorInitialPos = TouchCursor.transform.position;

				// If we wish to render the cursor auto hide it
				if ( AutoHideCursor )
				{
					TouchCursor.enabled = false;
				}
			}

			// Hide Circle script
			Image _self = GetComponent<Image>();
			// Needs an Image on the same object; only its alpha is set to 0, so the pad becomes
			// invisible.
			Color c = _self.color;
			c.a = 0;
			_self.color = c;
		}
		
		public override void ProcessTouchEvent( Touch touch )
		{
			if ( !IsBeingTouched || touch.fingerId != _registeredTouchId )
			{
				return;
			}

			// A finger that holds still keeps the last values.
			if ( touch.phase == TouchPhase.Stationary )
			{
				// No changes keep waiting
				return;
			}

			if ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )
			{
				ReleaseTouch( touch );
				return;
			}

			Vector2 finalTouchPosition = touch.position;

			// A disabled axis is pinned to the start coordinate, so its part of diff is always 0.
			if ( !EnableXAxes )
			{
				finalTouchPosition.x = _initialPosition.x;
			}

			if ( !EnableYAxes )
			{
				finalTouchPosition.y = _initialPosition.y;
			}

			Vector2 diff = finalTouchPosition - _initialPosition;
			float distance = diff.magnitude;

			// Dead zone: moves shorter than MinRadius from the start read as no input.
			if ( distance < MinRadius )
			{
				_xAxis = 0;
				_yAxis = 0;
				return;
			}

			// Converting to degrees and back leaves the plain angle, so the cos and sin below give
			// the unit direction of diff.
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

			if ( TouchCursor != null )
			{
				if ( distance < CursorAreaRadius )
				{
					// Inside the radius the cursor takes the raw touch position, not the one with
					// disabled axes pinned.
					TouchCursor.rectTransform.position = touch.position;
				}
				else
				{
					// Outside the radius the cursor sits on the circle of CursorAreaRadius, in the
					// direction of the drag.
					TouchCursor.rectTransform.position = _initialPosition + ( diff.normalized * CursorAreaRadius );
				}
			}
		}

		public override void ListenToTouch( Touch touch )
		{
			base.ListenToTouch( touch );

			_initialPosition = touch.position;
			
			if ( TouchCursor != null && AutoHideCursor )
			{
				TouchCursor.enabled = true;
				TouchCursor.rectTransform.position = _initialPosition;
			}
		}
		
		public override void ReleaseTouch( Touch	touch )
		{
			base.ReleaseTouch( touch );

			_xAxis = 0;
			_yAxis = 0;

			if ( TouchCursor != null )
			{
				// Goes back to the position captured in Start.
				TouchCursor.transform.position = _cursorInitialPos;

				if ( AutoHideCursor )
				{
					TouchCursor.enabled = false;
				}
			}
		}

		public override void PostProcess ()
		{
		}

		public float GetX()
		{
			return _xAxis;
		}

		public float GetY()
		{
			return _yAxis;
		}
	}
}
