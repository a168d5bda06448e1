/*
 * Decides each frame whether the actor's fire input is down, combining the inherited autofire
 * check with keyboard input. Start looks up the BaseActor on the same object, which must exist. It
 * gives a local actor a keyboard controller. On iOS and Android it forces autofire on and drops
 * the keyboard.
 */
using UnityEngine;

using GALTARIO.Game.Weapon.Shooting;
using GALTARIO.Util;
using GALTARIO.Game.Actor;

namespace GALTARIO.Game.Weapon.Shooting
{
	public class DualShootingController : ShootingControllerAutofire
	{
		[Header("Live data")]
		public BaseActor actor;
		public ShootingControllerKeyboard keyboard;
		/// <summary>
		/// Keeps the last result, so when autofire is off and there is no keyboard, the previous
		/// value is returned unchanged.
		/// </summary>
		public bool firePressed;
		public bool continuousfire;
		public bool enableAutofire = true;
        public KeyCode testToggleAutofire = KeyCode.X;
        public KeyCode testToggleContinuousfire = KeyCode.C;

        static Logger logger = LogManager.GetCurrentClassLogger();

		void Start()
		{
			actor = this.gameObject.GetComponent<BaseActor>();

			if (actor.isLocal == true)
			{
				// Only a local actor gets keyboard input. A remote actor relies on autofire alone.
				keyboard = this.gameObject.AddOrCreate<ShootingControllerKeyboard>();
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				logger.Log("Start {0} Force autofire!", this.gameObject.name);

				// This overrides any inspector setting, so mobile builds always use autofire
				// without a keyboard.
				enableAutofire = true;
				keyboard = null;
			}

			logger.Log("Start {0} actor.isLocal={1} enableAutofire={2}, keyboard={3} platform={4}",
				this.gameObject.name, actor.isLocal, enableAutofire, keyboard, Application.platform);
		}

		public override bool IsFirePressed()
		{
			if (enableAutofire)
			{
				// Autofire takes priority, and the keyboard is checked only when autofire reports
				// false.
				firePressed = base.IsFirePressed();

				if (!firePressed)
				{
					if (keyboard != null)
					{
						firePressed = keyboard.IsFirePressed();
					}
				}
			}
			else
			{
				if (keyboard != null)
				{
					firePressed = keyboard.IsFirePressed();
				}
			}

			return firePressed;
		}
	}
}
