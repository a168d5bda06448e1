/*
 * Reports an aborted game to the analytics service under the PlayerAction enum name, and does
 * nothing when no analytics service is registered.
 */
using UnityEngine;
using GALTARIO.Common.Service;
using GALTARIO.Common.Unity;
using GALTARIO.Common.UI.Window;
using GALTARIO.Game.Service;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;

namespace GALTARIO.Game.UI
{
	public class AnalyticsEventsHandler : MonoBehaviour
	{
		//Gameplay
		public void AbortGame() {
            if (ServiceLocator.Analytics != null) {
			    ServiceLocator.Analytics.PlayerEvent(AnalyticsEvents.PlayerAction.AbortGame.ToString());
            }
		}
	}
}
