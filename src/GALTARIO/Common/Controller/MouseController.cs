/*
 * Singleton that sets the cursor lock from lockCursor at Start when a mouse is present and
 * otherwise disables itself so Update never runs; each right-button press toggles the lock.
 */
using UnityEngine;
using GALTARIO.Common.Unity;
using GALTARIO.Game;

namespace GALTARIO.Common.Controller{
	public class MouseController : UnitySingleton<MouseController>{
		
		[Header("Initial cursor state")]
		public bool lockCursor = true;


		protected override void Start(){
			base.Start ();
			
			if(Input.mousePresent){
				
				Screen.lockCursor = lockCursor;
				
			}else{
				
				enabled = false;
				
			}
			

		}



		void Update(){
			if (Input.GetMouseButtonDown(1) ) { 

				XDebug.Log ("Screen.lockCursor {0} -> {1} frame {2}", Screen.lockCursor, !Screen.lockCursor, Time.frameCount);
				Screen.lockCursor = !Screen.lockCursor;
			}

			
		}
	}
	
	
}
