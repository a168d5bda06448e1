/*
 * Sends a validation detection to ToolEvents at most once per cooldown, and the cooldown grows
 * after each report. The static IsRunning flag follows whether this component is enabled.
 */
using UnityEngine;
using GALTARIO.Game.Scene;
using GALTARIO.Util;
using GALTARIO.Common.Service;

namespace GALTARIO.Game.Debugger
{
	using GALTARIO.Common.Unity;
	using CodeStage.AntiCheat.ObscuredTypes;

	public class ValidationDetector : UnitySingleton<ValidationDetector>
	{

		[SerializeField]
		private float nextTime = 0;

		private ObscuredFloat currentDelay = 5f;
		private ObscuredFloat delayIncrement = 5f;
		private ObscuredFloat maxDelay = 60f;

		public static string[] stringTable = new string[] { 
			"IsRunning", 
			"OnCheatingDetected"
		};
		public static bool IsRunning { get; set;}
	
		override protected void OnEnable() 
		{
			base.OnEnable();
			// Re-enabling resets the cooldown so the next detection reports at once; the growing
			// delay itself is not reset.
			this.nextTime = 0;
			ValidationDetector.IsRunning = true;
		}

		
		override protected void OnDisable() 
		{
			ValidationDetector.IsRunning = false;

			base.OnDisable();
		}

		public void OnCheatingDetected()
		{
			if (ToolEvents.Instance != null && Time.time > this.nextTime)
			{
				// The wait is the square of the current delay: 5 gives 25 s, then 10 gives 100 s,
				// and the steps of 5 end at 60, which gives 3600 s.
				float sec = (float)currentDelay;
				this.nextTime = Time.time + sec*sec;

				if ((float)currentDelay < (float)maxDelay)
					currentDelay += delayIncrement;

				ToolEvents.Instance.OnValidation();
			}
		}
	}
}
