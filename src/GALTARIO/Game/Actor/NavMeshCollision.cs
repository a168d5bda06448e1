/*
 * Logs the name and tag of every object whose collision with this object begins.
 */
using UnityEngine;
using GALTARIO.Util;

namespace GALTARIO.Game.Actor
{
	public class NavMeshCollision : MonoBehaviour
	{
		static Logger logger = LogManager.GetCurrentClassLogger();

		void OnCollisionEnter(Collision collision)
		{
			logger.Log("Collision with {0}:{1}", collision.gameObject.name, collision.gameObject.tag);
		}
	}
}
